/*
 * Keeps four user settings in PlayerPrefs. Awake reads each stored value into a property, or
 * writes a default when the key is missing, and OnDestroy writes all four back and saves. Other
 * code reads and changes these properties through the static Instance. When Awake runs in the menu
 * scene and the tutorial is neither completed nor skipped, it schedules a move to the tutorial
 * scene one second later through CoDelayTask.
 */
using UnityEngine;
using System.Collections;
using System;

namespace manager
{
    public class UserDataManager : MonoBehaviour
    {
        /// <summary>
        /// These are the PlayerPrefs key names. The three flags are stored as the text from
        /// bool.ToString, and TutorialIndex is stored as an int.
        /// </summary>
        public static readonly string KEY_IsTutorialCompleted = "IsTutorialCompleted";
        public static readonly string KEY_IsBGM_On = "IsBGM_On";
        public static readonly string KEY_TutorialIndex = "TutorialIndex";
        public static readonly string KEY_IsTutorialSkip = "IsTutorialSkip";

        private static UserDataManager oneInstance;
        /// <summary>
        /// The first access finds the scene object named "Manager" and caches its UserDataManager
        /// component. The lookup runs again whenever the cache compares equal to null, for example
        /// after the cached object is destroyed.
        /// </summary>
        public static UserDataManager Instance
        {
            get
            {
                if(oneInstance == null)
                {
                    oneInstance = GameObject.Find("Manager").GetComponent<UserDataManager>();
                }

                return oneInstance;
            }
        }

        public bool IsTutorialCompleted { get; set; }
        public bool IsBGM_On { get; set; }
        public int TutorialIndex { get; set; }
        public bool IsTutorialSkip { get; set; }

        void Awake()
        {
            // Stored flags are parsed back from text. If bool.Parse rejects a value, the flag
            // becomes false and Awake carries on.
            if(PlayerPrefs.HasKey(KEY_IsTutorialCompleted))
            {
                string value = PlayerPrefs.GetString(KEY_IsTutorialCompleted);
                try
                {
                    IsTutorialCompleted = bool.Parse(value);
                }
                catch(Exception)
                {
                    IsTutorialCompleted = false;
                }
            }
            else
            {
                PlayerPrefs.SetString(KEY_IsTutorialCompleted, false.ToString());
                IsTutorialCompleted = false;
            }

            // A missing BGM key is seeded with true, but a stored value that fails to parse still
            // becomes false.
            if(PlayerPrefs.HasKey(KEY_IsBGM_On))
            {
                string value = PlayerPrefs.GetString(KEY_IsBGM_On);
                try
                {
                    IsBGM_On = bool.Parse(value);
                }
                catch(Exception)
                {
                    IsBGM_On = false;
                }
            }
            else
            {
                PlayerPrefs.SetString(KEY_IsBGM_On, true.ToString());
                IsBGM_On = true;
            }

            if(PlayerPrefs.HasKey(KEY_IsTutorialSkip))
            {
                string value = PlayerPrefs.GetString(KEY_IsTutorialSkip);
                try
                {
                    IsTutorialSkip = bool.Parse(value);
                }
                catch(Exception)
                {
                    IsTutorialSkip = false;
                }
            }
            else
            {
                PlayerPrefs.SetString(KEY_IsTutorialSkip, false.ToString());
                IsTutorialSkip = false;
            }

            if(PlayerPrefs.HasKey(KEY_TutorialIndex))
            {
                TutorialIndex = PlayerPrefs.GetInt(KEY_TutorialIndex);
            }
            else
            {
                PlayerPrefs.SetInt(KEY_TutorialIndex, 0);
                TutorialIndex = 0;
            }

            // Only the menu scene triggers the automatic move to the tutorial. The delay runs as a
            // coroutine on this component, so it never fires if this object is destroyed within
            // the second.
            if(Application.loadedLevel == (int)SceneIndex.Menu)
            {
                Debug.Log("Tutorial completed : " + IsTutorialCompleted);
                if(IsTutorialCompleted == false && IsTutorialSkip == false)
                {
                    StartCoroutine(CoDelayTask(() =>
                                               {
                                                   // Test mode is checked when the delay ends, not when
                                                   // the move is scheduled.
                                                   if(GameManager.Instance.IsTestMode == false)
                                                   {
                                                   Application.LoadLevel((int)SceneIndex.Tutorial);
                                                   }
                                               }
                                               , 1.0f));
                }
            }
        }

        /// <summary>
        /// Property changes made during the session reach PlayerPrefs here, and Save flushes them
        /// to disk.
        /// </summary>
        void OnDestroy()
        {
            PlayerPrefs.SetString(KEY_IsTutorialCompleted, IsTutorialCompleted.ToString());
            PlayerPrefs.SetString(KEY_IsBGM_On, IsBGM_On.ToString());
            PlayerPrefs.SetInt(KEY_TutorialIndex, TutorialIndex);
            PlayerPrefs.SetString(KEY_IsTutorialSkip, IsTutorialSkip.ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Waits waitTime seconds of scaled game time, then runs action. A zero or negative time
        /// skips the wait, but the action still runs only after the coroutine's first step.
        /// </summary>
        protected IEnumerator CoDelayTask(Action action, float waitTime)
        {
            if(waitTime > 0)
            {
                yield return new WaitForSeconds(waitTime);
            }
            action();
        }
    }
}
