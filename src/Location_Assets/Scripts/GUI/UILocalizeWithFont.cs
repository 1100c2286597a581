using UnityEngine;

public class UILocalizeWithFont : MonoBehaviour
{
    public string key;

    string currentKey;
    string mLanguage;
    bool mStarted = false;

    void OnLocalize(Localization loc)
    {
        // If the language changed, update the label
        if (mLanguage != loc.currentLanguage) Localize();
    }

    void OnEnable()
    {
        // Before Start has run, localizing waits for Start.
        if (mStarted && Localization.instance != null) Localize();
    }

    void Start()
    {
        mStarted = true;
        if (Localization.instance != null) Localize();
    }

    public void Localize()
    {
        // Unchanged key and language mean nothing to redo.
        if (currentKey == key && (Localization.instance == null || mLanguage == Localization.instance.currentLanguage)) return;

        Localization loc = Localization.instance;
        UIWidget wid = GetComponent<UIWidget>();
        UILabel lbl = wid as UILabel;
        // The label-text fallback applies only before the first localization, while the text is
        // not yet translated.
        UISprite sp = wid as UISprite;

        // If no localization key has been specified, use the label's text as the key
        if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;

        // If we still don't have a key, use the widget's name as the key
        if (string.IsNullOrEmpty(key)) key = wid.name;

        // Get the translated value
        string val = loc.Get(key);

        // If we have a translation, set the label to it
        if (lbl != null)
        {
            lbl.text = val;
        }
        else if (sp != null)
        {
            // For sprites, the translated value is a sprite name.
            sp.spriteName = val;
            sp.MakePixelPerfect();
        }

        mLanguage = loc.currentLanguage;
        currentKey = key;
    }
}
