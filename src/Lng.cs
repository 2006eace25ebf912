using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Game text by language. The keys are the Chinese source strings, so "cn" (and any language other
/// than "en") shows the key itself; "en" looks it up in Resources/Data/Lng.json, and a key the
/// table lacks also comes back unchanged.
/// </summary>
public static class Lng
{
    public static string _curLang;

    static Dictionary<string, string> _en;

    public static void SetLanguage(string lang)
    {
        _curLang = lang;
    }

    public static string GetCurLang()
    {
        return _curLang;
    }

    public static string GetText(string key)
    {
        if (_curLang != "en" || key == null)
        {
            return key;
        }
        if (_en == null)
        {
            _en = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Data/Lng").text);
        }
        string text;
        return _en.TryGetValue(key, out text) ? text : key;
    }
}
