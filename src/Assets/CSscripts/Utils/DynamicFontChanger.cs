/*
 * Swaps the replacement of the listed 64 and 128 size UIFonts between the Chinese fonts and their
 * usual replacements. SetDynamicFont points each listed font at the Chinese font of its size.
 * RevertDynamicFont restores each font by index, so each replacement array must line up with its
 * font list and be at least as long. Instance holds the object that ran Awake last.
 */
using  UnityEngine;

public class DynamicFontChanger : MonoBehaviour
{
    public static DynamicFontChanger Instance;
    public UIFont[] replacefonts_64;

    public UIFont[] replacefonts_128;

    public UIFont[] Arial_64Kitty_64_DynamicReplacement;

    public UIFont[] Arial_64Kitty_128_DynamicReplacement;

    public UIFont chineseFontReplacement_64;

    public UIFont chineseFontReplacement_128;

    void Awake()
    {
        Instance = this;
    }

    public void SetDynamicFont()
    {
        for (int i = 0; i < replacefonts_64.Length; i++)
        {
           replacefonts_64[i].replacement = chineseFontReplacement_64;
        }

        for (int i = 0; i < replacefonts_128.Length; i++)
        {
            replacefonts_128[i].replacement = chineseFontReplacement_128;
        }
    }

    public void RevertDynamicFont()
    {
        for (int i = 0; i < replacefonts_64.Length; i++)
        {
            replacefonts_64[i].replacement = Arial_64Kitty_64_DynamicReplacement[i];
        }

        for (int i = 0; i < replacefonts_128.Length; i++)
        {
            replacefonts_128[i].replacement = Arial_64Kitty_128_DynamicReplacement[i];
        }
    }
}
