/*
 * At start, replaces the Text on this object with LangController's result for label_tag, passing
 * the current text as the second argument; an empty tag leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.UI;

public class LangTool : MonoBehaviour
{
    public string label_tag = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        if (label_tag != string.Empty)
        {
            Text txt = GetComponent<Text>();
            if (txt)
            {
                txt.text = LangController.main.Get(label_tag, txt.text);
            }
        }
    }
}
