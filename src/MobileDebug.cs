/*
 * Keeps one on-screen debug log. The newest instance becomes the static instance. Log appends a
 * line and redraws the Text with at most the last 30 lines, and Switch shows or hides the text
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MobileDebug : MonoBehaviour
{
    public static MobileDebug instance;
    public Text textObj;
    public bool debug = true;
    /// <summary>
    /// Grows without limit; only the displayed part is trimmed.
    /// </summary>
    private List<string> myTexts = new List<string>();

    private void Awake()
    {
        // A second instance destroys the existing one and registers itself in its place.
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = this;
        }
        else
        {
            instance = this;
        }
    }

    public static void Switch(bool on)
    {
        if (instance != null)
            instance.textObj.gameObject.SetActive(on);
    }

    public static void Log(string text)
    {
        // Messages logged while there is no instance or debug is off are discarded, not kept for
        // later.
        if(instance != null && instance.debug)
        {
            if(instance.textObj.enabled == false)
            {
                instance.textObj.enabled = true;
            }
            instance.textObj.text = string.Empty;
            instance.myTexts.Add(text);
            // This is the index of the first line shown. For example, 45 stored lines start the
            // view at 15; with fewer than 30 lines it is clamped to 0.
            int what = instance.myTexts.Count - 30;
            if (what < 0)
                what = 0;
            for (int i = what; i < instance.myTexts.Count; i++)
            {
                instance.textObj.text += instance.myTexts[i] + '\n';
            }
            
        }
    }
}
