/*
 * Shows an info text through CamControll while the player is inside and hides it on exit. Before
 * display, each #name# marker is replaced with the key text HInput gives for it, and the result is
 * wrapped into lines.
 */
using UnityEngine;

public class InfoZone : MonoBehaviour
{
    [TextArea(1,10)]
    public string info = string.Empty;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player"  && info != string.Empty)
        {
            CamControll.instance.ShowInfo(CheckLength(FilterOutKeyCodes(info)));
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if(collider.tag == "Player")
        {
            CamControll.instance.HideInfo();
        }
    }

    /// <summary>
    /// Once more than 75 characters sit on the current line, the next space is replaced by a
    /// newline. A word without spaces is never split, so a line can run longer than 76 characters.
    /// Newlines already in the text do not reset the count.
    /// </summary>
    public static string CheckLength(string text)
    {
        char[] chars = text.ToCharArray();
        int num = 0;
        string newText = string.Empty;

        for (int n = 0; n < chars.Length; n++)
        {
            if(num > 75 && chars[n] == ' ')
            {
                newText += '\n';
                num = 0;
            }
            else
            {
                newText += chars[n];
                num++;
            }
        }


        return newText;
    }

    /// <summary>
    /// Text between a pair of # marks is looked up with HInput.GetKey, lowercased and passed
    /// through HInput.Filter. For example, "Press #jump# now" gets HInput's text for jump in place
    /// of #jump#. If a # is never closed, everything after it is dropped.
    /// </summary>
    public static string FilterOutKeyCodes(string text)
    {
        bool readCode = false;
        string code = string.Empty;
        char[] chars = text.ToCharArray();
        string newText = string.Empty;

        for (int i = 0; i < chars.Length; i++)
        {
            if(readCode)
            {
                if(chars[i] == '#')
                {
                    readCode = false;
                    code = HInput.Filter(HInput.GetKey(code).ToString().ToLower());
                    newText += code;
                    code = string.Empty;
                }
                else
                {
                    code += chars[i];
                }
            }
            else
            {
                if(chars[i] == '#')
                {
                    readCode = true;
                }
                else
                {
                    newText += chars[i];
                }
            }
        }
        return newText;
    }
}
