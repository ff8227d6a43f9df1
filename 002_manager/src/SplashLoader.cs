using UnityEngine;
using System.Collections;
using Toast.Analytics;

public class SplashLoader : MonoBehaviour 
{
    public SplashLoader()
    {
        
    }

    void Start () 
    {
        StartCoroutine(LoadGameScene());
	}

    IEnumerator LoadGameScene()
    {
        GameConfig.Instance.Initialize();

        while(true)
        {
            if (GameConfig.Instance.ConfigCheck)
                break;

            yield return null;
        }

        Application.LoadLevel(1);       
    }
}
