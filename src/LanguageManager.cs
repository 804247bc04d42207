using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public static LanguageManager instance;
    Dictionary<string, string> table = new Dictionary<string, string>();

    void Awake()
    {
        instance = this;
        TextAsset text = Resources.Load<TextAsset>("Language");
        if (text != null) table = JsonMapper.ToObject<Dictionary<string, string>>(text.text);
    }

    public string GetString(string key)
    {
        string s;
        return table.TryGetValue(key, out s) ? s : key;
    }
}
