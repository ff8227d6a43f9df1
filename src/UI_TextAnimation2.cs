/*
 * A component whose only behavior, Test, logs a fixed console message.
 */
using UnityEngine;

public class UI_TextAnimation2 : MonoBehaviour {


    void Start() {

    }

    void Update() {
    }

    void Test() {
        Debug.Log("aaaaaaaaaa");
    }
}
