/*
 * Floats a Text 200 local units upward while fading it to transparent over one second, then
 * destroys its GameObject three seconds after Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_TextAnimation : MonoBehaviour
{
    #region Fields.
    Text m_text;
    #endregion

    #region MonoBehaviour Methods.
    void Awake() {
        m_text = transform.GetComponent<Text>();
    }

    void Start() {
        StartCoroutine(CoAnimation(1f));

        StartCoroutine(
            CoDelayTask(() =>
            {
                Destroy(gameObject);
            },
            3f
            )
        );
    }
    #endregion

    #region Private Methods.
    protected IEnumerator CoAnimation(float duration) {
        float progress = 0;
        float tempTime = 0;

        Vector3 preLocalPos = Vector3.zero;
        Vector3 nextLocalPos = Vector3.up * 200.0f;

        float preAlpha = m_text.color.a;
        float nextAlpha = 0f;

        // The last pass can push progress past 1, but Vector3.Lerp and Mathf.Lerp clamp it, so the
        // text ends exactly 200 units up at alpha 0. At 60 fps the first step moves it about 3.3
        // units.
        while(tempTime <= duration) {
            tempTime += Time.deltaTime;
            progress = tempTime / duration;

            yield return null;

            m_text.rectTransform.localPosition = Vector3.Lerp(preLocalPos, nextLocalPos, progress);

            Color c = m_text.color;
            c.a = Mathf.Lerp(preAlpha, nextAlpha, progress);
            m_text.color = c;
        }
    }

    protected IEnumerator CoDelayTask(System.Action action, float waitTime)
    {
        // With a zero or negative wait, the action runs at once, inside the StartCoroutine call.
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

            action();
    }
    #endregion
}
