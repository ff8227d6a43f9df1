/*
 * Once at start, uniformly scales the attached UI element by the camera's height-to-width ratio
 * divided by a fixed 1920:1080 reference.
 */
using UnityEngine;

public class ImageResizer : MonoBehaviour
{
    static float m_fMainRatio = 1920 / 1080.0f;
	void Start ()
    {
        float main_width     = Camera.main.pixelWidth;
        float main_height    = Camera.main.pixelHeight;
        float cur_ratio      = main_height / main_width;

        float ratio = cur_ratio / m_fMainRatio;
        // Applying one factor to x and y keeps the element's proportions, while z stays at 1.
        this.GetComponent<RectTransform>().localScale = new Vector3(ratio, ratio, 1);
    }
}
