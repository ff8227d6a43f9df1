/*
 * Moves the camera smoothly toward a target each frame while keeping its z fixed at CameraHeight.
 * Awake sets default values and registers the instance in Game.FollowCamera. LateUpdate aims at
 * the world position of the GamePlayer's centre point when the target has that component, or else
 * at the target's own position.
 */
using UnityEngine;

namespace follow_camera
{
    public class FollowCamera : MonoBehaviour
    {
        public float CameraHeight { get; set; }

        public float SpeedRatio { get; set; }

        public Transform Target { get; set; }

        public Camera Camera { get; set; }

        public float PerspectiveZoomSpeed { get; set; }

        public float OrthoZoomSpeed { get; set; }

        Vector3 currentPos;
        Vector3 targetPos;

        void Awake()
        {
            CameraHeight = -40;
            // Fraction of the remaining gap covered per frame: a 10-unit gap moves the camera 1
            // unit, leaving 9.
            SpeedRatio = 0.1f;
            // Later Awake calls overwrite this static slot.
            Game.FollowCamera = this;
            Camera = GetComponent<Camera>();
            PerspectiveZoomSpeed = 0.5f;
            OrthoZoomSpeed = 0.5f;
        }

        void Start()
        {
        }

        /// <summary>
        /// LateUpdate runs after every Update, so targets moved this frame are followed without
        /// lag.
        /// </summary>
        void LateUpdate()
        {
            if (Target)
            {
                var gamePlayer = Target.GetComponent<game_player.GamePlayer>();
                if (gamePlayer)
                {
                    // Casting to Vector2 drops z, which is then replaced by CameraHeight.
                    var vPlayerCenterPos = (Vector2)Target.TransformPoint(game_player.GamePlayer.PlayerCenterLocalPos);

                    currentPos = this.transform.position;
                    currentPos.z = CameraHeight;
                    targetPos = vPlayerCenterPos;
                    targetPos.z = CameraHeight;
                    this.transform.position = Vector3.Lerp(currentPos, targetPos, SpeedRatio);
                }
                else
                {
                    currentPos = this.transform.position;
                    currentPos.z = CameraHeight;
                    targetPos = Target.position;
                    targetPos.z = CameraHeight;
                    this.transform.position = Vector3.Lerp(currentPos, targetPos, SpeedRatio);
                }
            }
        }
    }
}
