// Stand-in for the Unity engine's camera, sound, animation and rendering components. There is no
// renderer or sound device: they keep their state, and the camera does its projection maths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        /// <summary>
        /// These are fixed at 1920 by 1080 whatever the screen, while Unity reports the camera's
        /// actual pixel size.
        /// </summary>
        public int pixelWidth { get { return 1920; } }
        public int pixelHeight { get { return 1080; } }

        // The camera named "Main Camera" (or tagged MainCamera).
        public static Camera main
        {
            get
            {
                return Engine.AllObjects().Where(g => g.activeInHierarchy && (g.tag == "MainCamera" || g.name == "Main Camera"))
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }

        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(d.z);
            return new Vector3(d.x / (2 * h * aspect) + 0.5f, d.y / (2 * h) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float h = HalfHeight(viewport.z);
            Vector3 d = new Vector3((viewport.x - 0.5f) * 2 * h * aspect, (viewport.y - 0.5f) * 2 * h, viewport.z);
            return transform.position + transform.rotation * d;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioClip lastPlayed;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { lastPlayed = clip; }
    }

    // Keeps the parameters and triggers it is given.
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        /// <summary>
        /// Unity counts a renderer visible only when some camera sees it; here being enabled and
        /// active is enough.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
    }
}
