/*
 * Runs a yes/no confirm dialog whose result depends on the loaded scene. Awake finds the two
 * buttons and the question text among its children, labels the buttons from StringTable and hooks
 * up the click handlers, and OnEnable sets the question each time the dialog is shown. In the Menu
 * scene, Yes reloads Menu if a game is on and quits otherwise; in Tutorial, Yes quits. No hides
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogScript : MonoBehaviour
{
    private Text m_textQuestion;

    private Button ButtonYes{get; set;}
    private Button ButtonNo{get; set;}

    /// <summary>
    /// Awake runs before the first OnEnable, so m_textQuestion is found before OnEnable writes to
    /// it.
    /// </summary>
    void Awake()
    {
        this.ButtonYes = Utilities.FindComponent<Button>(this.transform, "ButtonYes");
        this.ButtonYes.GetComponentInChildren<Text>().text = StringTable.Yes;
        this.ButtonYes.onClick.AddListener(this.OnClickYes);

        this.ButtonNo = Utilities.FindComponent<Button>(this.transform, "ButtonNo");
        this.ButtonNo.onClick.AddListener(OnClickNo);
        this.ButtonNo.GetComponentInChildren<Text>().text = StringTable.No;

        m_textQuestion = Utilities.FindComponent<Text>(this.transform, "TextQuestion");
    }

    void OnEnable()
    {
        if (Application.loadedLevel == (int)manager.SceneIndex.Menu)
        {
            if(manager.GameManager.Instance.IsGameOn)
            {
                m_textQuestion.text = StringTable.ExitQuestion;
            }
            else
            {
                m_textQuestion.text = StringTable.ExitQuestion;
            }
        }
        else if(Application.loadedLevel == (int)manager.SceneIndex.Tutorial)
        {
            m_textQuestion.text = StringTable.ExitQuestion;
        }
    }

    void OnClickYes()
    {
        if (Application.loadedLevel == (int)manager.SceneIndex.Menu)
        {
            if(manager.GameManager.Instance.IsGameOn)
            {
                Application.LoadLevel((int)manager.SceneIndex.Menu);
            }
            else
            {
                Application.Quit();
            }
        }
        else if(Application.loadedLevel == (int)manager.SceneIndex.Tutorial)
        {
            Application.Quit();
        }
    }
    void OnClickNo()
    {
        // In scenes other than Menu and Tutorial, neither button does anything and the dialog
        // stays open.
        if (Application.loadedLevel == (int)manager.SceneIndex.Menu)
        {
            this.gameObject.SetActive(false);
        }
        else if(Application.loadedLevel == (int)manager.SceneIndex.Tutorial)
        {
            this.gameObject.SetActive(false);
        }
    }
}
