/*
 * Turns the Escape key, which Unity also reports for the Android back button, into back
 * navigation. An open ranking panel is closed first; otherwise the dialog canvas is shown if it is
 * hidden.
 */
using UnityEngine;

namespace manager
{
    public class InputManager : MonoBehaviour
    {
        public static InputManager Instance
        {
            get
            {
                if (oneInstance == null)
                {
                    oneInstance = GameObject.Find("Manager").GetComponent<InputManager>();
                }
                return oneInstance;
            }
        }

        private static InputManager oneInstance = null;

        private float touchTime;

        private void Update()
        {
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    BackButtonClicked();
                }
            }
        }

        public void BackButtonClicked()
        {
            if (Ranking.Instance.IsRankingPanel)
            {
                Ranking.Instance.ButtonEventBack();
                return;
            }

            // Does nothing when the dialog is already visible. On the Menu scene during a
            // connection it reloads the menu instead of showing the dialog; scenes other than Menu
            // and Game are ignored.
            if (UIManager.Instance.CanvasDialogScript.gameObject.activeSelf == false)
            {
                if (Application.loadedLevel == (int)SceneIndex.Menu)
                {
                    if (PlayServiceManager.Instance.IsOnConnecting)
                    {
                        Application.LoadLevel((int)SceneIndex.Menu);
                    }
                    else
                    {
                        UIManager.Instance.CanvasDialogScript.gameObject.SetActive(true);
                    }
                }
                else if (Application.loadedLevel == (int)SceneIndex.Game)
                {
                    UIManager.Instance.CanvasDialogScript.gameObject.SetActive(true);
                }
            }
        }
    }
}
