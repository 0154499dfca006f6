/*
 * Keeps float values as strings in an in-memory dictionary keyed by name; nothing here persists
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveController : MonoBehaviour
{
    public static SaveController main = null;

    public Dictionary<string, string> keys;

    private string timestamp = "yyyy-MM-dd HH:mm:ss";

    void Awake()
    {
        if (main == null)
        {
            main = this;
        }

        keys = new Dictionary<string, string>();
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Returns def when the key is missing or its text does not parse.
    /// </summary>
    public float GetFloat(string name, float def)
    {
        if (keys.ContainsKey(name))
        {
            float value;
            if(float.TryParse(keys[name], out value))return value;
        }
        return def;
    }

    public void SetFloat(string name, float val)
    {
        // Written with the current culture's ToString, the same culture TryParse reads with.
        if (keys.ContainsKey(name))
        {
            keys[name] = val.ToString();
        } else
        {
            keys.Add(name, val.ToString());
        }
    }
}
