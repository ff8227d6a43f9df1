/*
 * Applies startup settings to the main camera: orthographic size 15 or a field of view of 40.7,
 * depending on IsCameraOrthographic. It also keeps the camera's AudioSource in step with the BGM
 * flag stored in UserDataManager.
 */
using UnityEngine;

namespace manager
{
    public class ConfigurationManager : MonoBehaviour
    {
        public bool IsCameraOrthographic;

        private Camera m_mainCamera;
        private AudioSource m_audioSource;

        private static ConfigurationManager oneInstance = null;
        public static ConfigurationManager Instance
        {
            get
            {
                if (oneInstance == null)
                {
                    // Found lazily by looking up a GameObject named "Manager".
                    oneInstance = GameObject.Find("Manager").GetComponent<ConfigurationManager>();
                }

                return oneInstance;
            }
        }

        public AnimationCurve TurnRadiusCurve;

        public bool IsSoundOn
        {
            get { return UserDataManager.Instance.IsBGM_On; }
            // Writes the flag to UserDataManager and turns the camera's AudioSource on or off.
            set
            {
                UserDataManager.Instance.IsBGM_On = value;
                m_audioSource.enabled = value;
            }
        }

        /// <summary>
        /// Caches the camera in Awake so that Start and the IsSoundOn setter can use it.
        /// </summary>
        private void Awake()
        {
            m_mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
            m_audioSource = m_mainCamera.GetComponent<AudioSource>();
        }

        private void Start()
        {
            m_mainCamera.orthographic = IsCameraOrthographic;
            if (IsCameraOrthographic)
            {
                m_mainCamera.orthographicSize = 15.0f;
            }
            else
            {
                m_mainCamera.fieldOfView = 40.7f;
            }

            // Passes the stored flag through the setter so that audio matches it at startup.
            IsSoundOn = UserDataManager.Instance.IsBGM_On;
            m_audioSource.enabled = IsSoundOn;
        }
    }
}
