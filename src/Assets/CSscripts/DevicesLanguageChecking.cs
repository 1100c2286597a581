/*
 * Chooses the Localization language at startup and switches dynamic font replacement to match it.
 * In debug mode Awake applies the inspector language directly. Otherwise updateLanguage maps the
 * system language to a language name and falls back to English when Localization has no language
 * of that name. It then calls switchFontAtlas. On Android, Chinese is split into simplified or not
 * by asking a Java plugin.
 */
using UnityEngine;

public class DevicesLanguageChecking : MonoBehaviour{
    public Localization localization;
    public bool _isDebug;
    public string debugLanguage;

    private string usingLanguage = string.Empty;

    /// <summary>
    /// Calls the static getDefaultLanguage method of the Java plugin class; getDeviceLanguage only
    /// calls this on Android.
    /// </summary>
    public static string _Native_getDeviceLanguage()
    {
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.test.test.DeviceLanguage"))
        {
            return pluginClass.CallStatic<string>("getDefaultLanguage");
        }
    }

    void Awake(){
        if (_isDebug)
        {
            localization.currentLanguage = debugLanguage;
            switchFontAtlas(debugLanguage);
        }
        else{
            updateLanguage();
        }
    }

    string getDeviceLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                usingLanguage = "English";
                break;
            case SystemLanguage.German:
                usingLanguage = "German";
                break;
            case SystemLanguage.French:
                usingLanguage = "French";
                break;
            case SystemLanguage.Spanish:
                usingLanguage = "Spanish";
                break;
            case SystemLanguage.Italian:
                usingLanguage = "Italian";
                break;
            case SystemLanguage.Portuguese:
                usingLanguage = "Portuguese";
                break;
            case SystemLanguage.Japanese:
                usingLanguage = "Japanese";
                break;
            case SystemLanguage.Korean:
                usingLanguage = "Korean";
                break;
            case SystemLanguage.Chinese:
                usingLanguage = "Chinese";
                // On other platforms lang is empty, so StartsWith fails and Chinese stays
                // "Chinese".
                string lang = Application.platform == RuntimePlatform.Android ? _Native_getDeviceLanguage() : string.Empty;
                // Example: a plugin result of "zh_CN" gives "Sim_Chinese", while "zh_TW" stays
                // "Chinese".
                if (lang.StartsWith("zh_CN"))
                {
                    usingLanguage = "Sim_Chinese";
                }
                
                break;
            case SystemLanguage.Indonesian:
                usingLanguage = "Indonesian";
                break;
            case SystemLanguage.Thai:
                usingLanguage = "Thai";
                break;
            default:
                usingLanguage = "English";
            break;
        }
        return usingLanguage;
    }

    /// <summary>
    /// Only a tag starting with "zh-Hans" changes usingLanguage; any other tag leaves the field
    /// unchanged.
    /// </summary>
    public void GetDeviceLanguage(string _deviceLanguage)
    {
        if (_deviceLanguage.StartsWith("zh-Hans"))
        {
           usingLanguage = "Sim_Chinese";
        }
    }

    /// <summary>
    /// Matches by exact, case-sensitive name against Localization.languages; when nothing matches
    /// it returns false.
    /// </summary>
    public bool canLocalization(string language)
    {
        for (int i = 0; i < localization.languages.Length; i++)
        {
            if (language == localization.languages[i].name)
            {
                return true;
            }
        }

        return false; 
    }

    public void updateLanguage(){
		string updateLanguage = "English";
		// Example: a system language of Thai with no "Thai" entry in Localization ends as
		// "English".
		if( canLocalization(getDeviceLanguage() ) ){
            updateLanguage = getDeviceLanguage();
        }
        else
        {
		   updateLanguage = "English";
        }

        localization.currentLanguage = updateLanguage;
        switchFontAtlas(updateLanguage);
    }

    void switchFontAtlas(string language)
    {
        // Instance is set only in DynamicFontChanger.Awake, so the null checks skip the font
        // switch when no changer exists or it has not run Awake yet.
        if (language == "Chinese" || language == "Sim_Chinese" || language == "Japanese")
        {
            if (DynamicFontChanger.Instance != null)
            {
                DynamicFontChanger.Instance.SetDynamicFont();
            }
        }
        else
        {
            if (DynamicFontChanger.Instance != null)
            {
                DynamicFontChanger.Instance.RevertDynamicFont();
            }
        }
    }

    /// <summary>
    /// Unlike the parameterless overload, it does not check canLocalization before applying the
    /// name.
    /// </summary>
    public void updateLanguage(string language)
    {
        localization.currentLanguage = language;
        switchFontAtlas(language);
    }
}
