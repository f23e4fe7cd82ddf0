/*
 * Keeps a UILabel's text in the current language. It registers itself with TextManager in Awake
 * and unregisters in OnDestroy. RefreshText sets the font and the text for KeyString, filling the
 * {0}, {1}… placeholders from Values. Callers reset Values, add the new ones and then call
 * RefreshText.
 */
using UnityEngine;
using System.Collections.Generic;
using HDTextLanguage;

public class LocalizeText : MonoBehaviour
{
    UILabel Label;
    public string KeyString;

    List<string> Values;

    void Awake()
    {
        Label = GetComponent<UILabel>();
        Values = new List<string>();

        TextManager.GetInstance().AddLocalizeText(this);
    }

    void OnDestroy()
    {
        TextManager.GetInstance().RemoveLocalizeText(this);
    }

    // Use this for initialization
    void Start()
    {
        RefreshText();
    }

    public void ValuesReset()
    {
        Values.Clear();
    }

    public void AddValues(params string[] param)
    {
        Values.AddRange(param);
    }

    public void RefreshText()
    {
        // The font is set even when there is no key, so a label without a key still switches font.
        Label.trueTypeFont = TextManager.GetInstance().GetFont();

        if (string.IsNullOrEmpty(KeyString))
            return;

        if (Values.Count != 0)
        {
            string text = TextManager.GetInstance().GetText(KeyString);

            for (int i = 0; i < Values.Count; i++)
            {
                // Builds "{i}" for each value in turn. With Values ["5", "10"], the text "Lv {0}
                // to {1}" becomes "Lv 5 to 10".
                string key = string.Format("{0}{1}{2}", "{", i, "}");
                if (text.Contains(key))
                    text = text.Replace(key, Values[i]);
            }

            Label.text = text;
        }
        else
            Label.text = TextManager.GetInstance().GetText(KeyString);
    }

    public string GetKey()
    {
        return KeyString;
    }
}
