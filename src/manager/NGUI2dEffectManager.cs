/*
 * Keeps pools of NGUI text labels that float over world objects. Awake pre-builds 100 small and 30
 * large inactive labels under "UI Root". Each Show method takes a label from its queue, or makes a
 * new one if the queue is empty. It maps the target's world position into UI Root local space,
 * sets the text and restarts the label's tweens. A delayed coroutine then hides the label and puts
 * it back in its queue. Awake must run before either Show method, because it builds the queues and
 * finds the UI camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace manager
{
    public class NGUI2dEffectManager : MonoBehaviour
    {
        public Camera NguiCamera;
        public Transform TransformUIRoot;
        public GameObject PrfLabelAnimation;
        public GameObject PrfLargeLabelAnimation;

        /// <summary>
        /// Cached instance, filled on first access to Instance.
        /// </summary>
        private static NGUI2dEffectManager oneInstance = null;

        public static NGUI2dEffectManager Instance
        {
            get
            {
                // The search only runs while the cache is null, and it needs a GameObject named
                // "Manager" that has this component.
                if (oneInstance == null)
                {
                    oneInstance = GameObject.Find("Manager").GetComponent<NGUI2dEffectManager>();
                }
                return oneInstance;
            }
        }

        /// <summary>
        /// Idle labels wait here; a label leaves its queue while it plays and comes back after its
        /// tween time.
        /// </summary>
        private Queue<GameObject> QueueObjLableAni { get; set; }
        private Queue<GameObject> QueueObjLargeLableAni { get; set; }

        private void Awake()
        {
            TransformUIRoot = GameObject.Find("UI Root").transform;
            // The first Camera under UI Root is used to turn viewport coordinates into UI space.
            NguiCamera = TransformUIRoot.GetComponentInChildren<Camera>();
            QueueObjLableAni = new Queue<GameObject>();
            // Labels are created inactive so nothing shows until a Show call turns one on.
            for (int i = 0; i < 100; i++)
            {
                GameObject objLabel = NGUITools.AddChild(
                                              GameObject.Find("UI Root"),
                                              PrfLabelAnimation);
                objLabel.SetActive(false);
                QueueObjLableAni.Enqueue(objLabel);
            }

            QueueObjLargeLableAni = new Queue<GameObject>();
            for (int i = 0; i < 30; i++)
            {
                GameObject objLabel = NGUITools.AddChild(
                                              GameObject.Find("UI Root"),
                                              PrfLargeLabelAnimation);
                objLabel.SetActive(false);
                QueueObjLargeLableAni.Enqueue(objLabel);
            }
        }

        void OnDestroy()
        {
            // Only labels sitting in the queues are destroyed here.
            foreach (var item in QueueObjLableAni)
            {
                Destroy(item);
            }

            foreach (var item in QueueObjLargeLableAni)
            {
                Destroy(item);
            }
        }
        /// <summary>
        /// 小標籤動態效果
        /// </summary>
        /// <param name="targetObject">Target object.</param>
        /// <param name="text">Text.</param>
        public void ShowLabelAnimation(GameObject targetObject, string text)
        {
            GameObject objLabel = null;
            // If the pool is empty a new label is made, and it joins the queue when it finishes,
            // so the pool can grow past 100.
            if (QueueObjLableAni.Count > 0)
            {
                objLabel = QueueObjLableAni.Dequeue();
            }
            else
            {
                objLabel = NGUITools.AddChild(GameObject.Find("UI Root"), PrfLabelAnimation);
            }
            // World to viewport through the main camera, then viewport to NGUI world space, then
            // UI Root local space; a target at screen centre gives viewport (0.5, 0.5), which maps
            // to the centre of the NGUI camera's view.
            Vector3 viewport =
                Camera.main.WorldToViewportPoint(targetObject.transform.position);
            Vector3 worldPoint =
                NguiCamera.ViewportToWorldPoint(viewport);
            Vector3 localPos = TransformUIRoot.InverseTransformPoint(worldPoint);
            // Setting z to zero keeps the label on the UI plane.
            localPos.z = 0;
            TweenPosition tp = objLabel.GetComponent<TweenPosition>();
            tp.from = localPos;
            // The label rises 150 local units, for example from y = 20 to y = 170.
            localPos.y += 150;
            tp.to = localPos;
            UILabel lbl = objLabel.GetComponent<UILabel>();
            lbl.text = text;
            UITweener[] tweens = objLabel.GetComponents<UITweener>();
            // Resetting before activation makes a reused label start from the beginning of its
            // tweens instead of their finished state.
            Array.ForEach(tweens, (u) =>
            {
                u.ResetToBeginning();
            });

            objLabel.SetActive(true);
            Array.ForEach(tweens, (u) =>
            {
                u.PlayForward();
            });
            // The return is timed by the TweenPosition duration; the null check skips a label
            // destroyed in the meantime.
            StartCoroutine(CoDelayTask(() =>
                           {
                if (objLabel == null)
                {
                    return;
                }
                objLabel.SetActive(false);
                QueueObjLableAni.Enqueue(objLabel);
            }, tp.duration));
        }
        /// <summary>
        /// 大標籤動態效果
        /// </summary>
        /// <param name="targetObject">Target object.</param>
        /// <param name="text">Text.</param>
        public void ShowLargeLabelAnimation(GameObject targetObject, string text)
        {
            GameObject objLabel = null;
            if (QueueObjLargeLableAni.Count > 0)
            {
                objLabel = QueueObjLargeLableAni.Dequeue();
            }
            else
            {
                objLabel = NGUITools.AddChild(GameObject.Find("UI Root"), PrfLargeLabelAnimation);
            }
            // Hidden while it is moved, so no frame shows it at its old position; the label's own
            // tweens supply any motion.
            objLabel.SetActive(false);
            Vector3 viewport =
                Camera.main.WorldToViewportPoint(targetObject.transform.position);
            Vector3 worldPoint =
                NguiCamera.ViewportToWorldPoint(viewport);
            Vector3 localPos = TransformUIRoot.InverseTransformPoint(worldPoint);
            localPos.z = 0;
            objLabel.transform.localPosition = localPos;

            UITweener[] tweens = objLabel.GetComponents<UITweener>();
            Array.ForEach(tweens, (u) =>
            {
                u.ResetToBeginning();
            });

            UILabel lbl = objLabel.GetComponent<UILabel>();
            lbl.text = text;
            objLabel.SetActive(true);
            Array.ForEach(tweens, (u) =>
            {
                u.PlayForward();
            });

            // The return is timed by the first tweener's duration.
            StartCoroutine(CoDelayTask(() =>
                           {
                if (objLabel == null)
                {
                    return;
                }
                objLabel.SetActive(false);
                QueueObjLargeLableAni.Enqueue(objLabel);
            }, tweens[0].duration));
        }

        private IEnumerator CoDelayTask(Action action, float waitTime)
        {
            // With a wait of zero or less, the action runs at once inside StartCoroutine.
            if (waitTime > 0)
            {
                yield return new WaitForSeconds(waitTime);
            }
            action();
        }
    }
}
