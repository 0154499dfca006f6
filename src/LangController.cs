/*
 * Picks "ru" for Russian, Belarusian or Ukrainian system languages and "en" for every other
 * language. It loads the matching key=value text resource once, and only in the first instance's
 * Awake. Get looks up a tag and falls back to the caller's default when the tag is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LangController : MonoBehaviour {

    public static LangController main = null;

    public Dictionary<string, string> pairs;

    void Awake()
    {
        if (main == null)
        {
            main = this;

            string _lang = "en";
            SystemLanguage lang = Application.systemLanguage;

            if (lang == SystemLanguage.Russian || lang == SystemLanguage.Belarusian || lang == SystemLanguage.Ukrainian)
            {
                _lang = "ru";
            }

            pairs = new Dictionary<string, string>();

            Load(_lang);
        }
    }

    private void Load(string lang)
    {
        TextAsset txt = Resources.Load<TextAsset>("Lang/" + lang);
        if (txt)
        {
            Debug.Log(txt);
            // Splitting on both characters turns each CRLF into an empty entry, which the length
            // check skips.
            string[] lines = txt.text.Split(new char[] { '\r', '\n' });

            pairs.Clear();

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                {
                    // For "title=Hello" the key is "title" and the value is "Hello". For "a=b=c"
                    // only "b" is kept.
                    string[] args = lines[i].Split(new char[] { '=' });
                    if (args.Length > 1)
                    {
                        // Add throws if a key appears twice in the file.
                        pairs.Add(args[0],args[1]);
                    }
                
                }
            }
        }
    }

    public string Get(string tag, string def)
    {
        if (pairs.ContainsKey(tag))
        {
            return pairs[tag];
        }
        else
        {
            return def;
        }
    }
}
