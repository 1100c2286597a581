/*
 * Copies the inspector list of language-to-font pairs into a static dictionary on Awake, with
 * later duplicate languages overwriting earlier ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UILocalizedFont
{
    public string language;
    public UIFont font;
}

public class LocalizedFontSettings : MonoBehaviour
{
    public List<UILocalizedFont> fonts;

    public static Dictionary<string, UIFont> Fonts = new Dictionary<string, UIFont>();

    void Awake()
    {
        foreach (var item in fonts)
        {
            Fonts[item.language] = item.font;
        }
    }
}
