/*
 * UI helper. One instance kept in a static field serves as a small on-screen log, and static
 * methods show, hide or fill UI elements found by name or tag. Showing and hiding change
 * CanvasGroup alpha, interactable and blocksRaycasts, so a hidden window stays active but is
 * invisible and takes no clicks. The lookup helpers silently do nothing when the object or
 * component is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Win : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance; with several instances, only the last one awakened is
    /// kept.
    /// </summary>
    public static Win main = null;
    public static Vector3 OneScale = new Vector3(1f, 1f, 1f);

    void Awake()
    {
        main = this;
    }

    [Header("Лог")]
    public Text logText;
    public List<string> logStrings = new List<string>();

    public void Log(string text)
    {
        logStrings.Add(text);
        // Keeps at most eight lines, so the ninth entry drops the oldest.
        if (logStrings.Count > 8) logStrings.RemoveAt(0);
        string itog = string.Empty;
        // Rebuilds the whole text on every call, one line per entry, newest last.
        foreach (var item in logStrings) itog += item + System.Environment.NewLine;
        if (logText) logText.text = itog;
    }
    public void LogInfo(string text)
    {
        // Wraps the text in a rich-text color tag, which shows as color only when the Text has
        // rich text enabled.
        Log("<color=#0FF>" + text + "</color>");
    }
    public void LogError(string text)
    {
        Log("<color=#F80>" + text + "</color>");
    }




    public static void GroupShow(CanvasGroup cg)
    {
        if (cg)
        {
            cg.alpha = 1.0f;
            cg.interactable = true;
            cg.blocksRaycasts = true;
        }
    }

    public static void GroupHide(CanvasGroup cg)
    {
        if (cg)
        {
            cg.alpha = 0f;
            cg.interactable = false;
            cg.blocksRaycasts = false;
        }
    }


    public static void WindowShow(string name)
    {
        // GameObject.Find matches only active objects, so hiding through the CanvasGroup keeps the
        // window findable.
        GameObject go = GameObject.Find(name);
        if (go)
        {
            CanvasGroup cg = go.GetComponent<CanvasGroup>();
            GroupShow(cg);
        }
    }

    public static void WindowHide(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go)
        {
            CanvasGroup cg = go.GetComponent<CanvasGroup>();
            GroupHide(cg);
        }
    }

    public static void HideAll()
    {
        // Only active objects tagged window are found and hidden.
        GameObject[] gos = GameObject.FindGameObjectsWithTag("window");
        foreach (var go in gos)
        {
            CanvasGroup cg = go.GetComponent<CanvasGroup>();
            GroupHide(cg);
        }
    }

    public static void FillText(string objectname, string value)
    {
        GameObject go = GameObject.Find(objectname);
        if (go)
        {
            Text text = go.GetComponent<Text>();
            if (text) text.text = value;
        }
    }
    public static void FillImage(string objectname, float value)
    {
        GameObject go = GameObject.Find(objectname);
        if (go)
        {
            Image img = go.GetComponent<Image>();
            if (img) img.fillAmount = value;
        }
    }
    public static void Button(string objectname, bool active)
    {
        GameObject go = GameObject.Find(objectname);
        if (go)
        {
            Button btn = go.GetComponent<Button>();
            if (btn) btn.interactable = active;
        }
    }



    public static void ClearChilds(Transform parent)
    {
        // Destroy takes effect at the end of the frame, so childCount does not drop right after
        // this call.
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < parent.childCount; i++)
        {
            list.Add(parent.GetChild(i).gameObject);
        }

        foreach (var go in list)
        {
            Destroy(go);
        }
        list.Clear();
        list = null;
    }





}
