/*
 * Translates a UI Text: at Start its current text becomes the lookup key and its font size the
 * base size, then both are replaced through LanguageManager and updated again on each language
 * reload event until the object is destroyed.
 */
using UnityEngine;
using System;

public class LabelController : MonoBehaviour {

    /// <summary>
    /// Localization key of the label
    /// </summary>
    public string Key;
    /// <summary>
    /// Initial label font size
    /// </summary>
    private int _fontSize;

    void Start() {
        // Key is overwritten from the text, so any value set in the inspector is replaced by what
        // the Text shows at Start.
        Key = GetComponent<UnityEngine.UI.Text>().text;
        _fontSize = GetComponent<UnityEngine.UI.Text>().fontSize;

        if (LanguageManager.instance == null)
            return;

        SetText();
        LanguageManager.instance.OnLanguageReload += OnLanguageReload;
    }

    private void OnLanguageReload(object sender, EventArgs eventArgs)
    {
        SetText();
    }

    /// <summary>
    /// Setters Language Label
    /// </summary>
    private void SetText()
    {
        if (LanguageManager.instance == null)
            return;

        GetComponent<UnityEngine.UI.Text>().text = LanguageManager.instance.Get(Key);
        GetComponent<UnityEngine.UI.Text>().fontSize = LanguageManager.instance.GetFontSize(_fontSize);
    }

    private void OnDestroy()
    {
        if (LanguageManager.instance != null)
        {
            LanguageManager.instance.OnLanguageReload -= OnLanguageReload;
        }
    }
}
