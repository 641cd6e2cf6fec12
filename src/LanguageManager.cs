/*
 * Keeps one persistent instance that maps text keys to strings for the current language, read from
 * the Languages text asset in Resources. On Awake it loads the language from GameManager settings
 * and falls back to English when that yields no entries. Get returns the key itself when no text
 * is found. OnLanguageReload is raised after every load.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;


public class LanguageManager : MonoBehaviour {

    public EventHandler OnLanguageReload;
    public static LanguageManager instance = null;
    private Dictionary<string, string> _texts;

    private string _currentLanguage;

    void Awake()
    {
        // Destroy takes effect at frame end, so a duplicate still runs the remaining lines of
        // Awake.
        if (instance == null)
            instance = this;

        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);

        // GameManager.instance and its Settings must already exist when this Awake runs.
        LoadDictionary(GameManager.instance.Settings.Language);

        // Zero entries, from an unknown id or an empty language element, trigger the English
        // reload.
        if (!_texts.Any())
        {
            LoadDictionary(Languages.Eng);
        }
    }

    public void LoadDictionary(string language)
    {
        _currentLanguage = language;

        _texts = new Dictionary<string, string>();

        TextAsset databaseFile = Resources.Load("Languages") as TextAsset;

        var document = XDocument.Parse(databaseFile.text);
        var languages = document.Descendants("language");

        // Every language element with the requested id adds to the same dictionary, and a text id
        // seen twice makes Add throw.
        foreach (var item in languages)
        {
            if (item.Attribute("id").Value.Equals(language))
            {
                var texts = item.Elements();

                foreach (var text in texts)
                {
                    _texts.Add(text.Attribute("id").Value, text.Attribute("value").Value); 
                }
            }
        }

        if (OnLanguageReload != null)
        {
            OnLanguageReload(this,new EventArgs());
        }
       
    }

	public string Get(string key)
    {
        if (_texts.ContainsKey(key))
        {
            return _texts[key];
        }

        // Missing keys echo back, so an untranslated label shows its key instead of failing.
        return key;
    }


    public int GetFontSize(int originalFontSize)
    {
        if (_currentLanguage == Languages.Rus || _currentLanguage == Languages.Fra)
        {
            // Russian and French sizes are scaled to 65% and truncated, so 30 becomes 19 (19.5 cut
            // down).
            return (int)(originalFontSize * 0.65);
        }
        else
        {
            return originalFontSize;
        }
    }
}
