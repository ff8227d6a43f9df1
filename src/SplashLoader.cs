/*
 * Starts the config fetch, checks ConfigCheck once per frame until it turns true, then loads the
 * menu scene by its index.
 */
using UnityEngine;
using System.Collections;
using Toast.Analytics;

public class SplashLoader : MonoBehaviour 
{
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

        Application.LoadLevel((int)manager.SceneIndex.Menu);       
    }
}
