/*
 * Loads one flat string table from the Resources/Language JSON at wake; GetString returns the key
 * itself when it is missing, so untranslated keys show as written.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public static LanguageManager instance;
    Dictionary<string, string> table;

    void Awake()
    {
        instance = this;
        table = JsonMapper.ToObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Language").text);
    }

    public string GetString(string key)
    {
        string s;
        return table.TryGetValue(key, out s) ? s : key;
    }
}
