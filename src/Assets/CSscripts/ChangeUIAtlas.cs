/*
 * Editor context-menu tools that scan the loaded UISprite and UILabel components in the scene.
 * They either swap one atlas or font for another, or log how many components use each one. The
 * from/to pairs are set in the inspector through the two serializable classes. The two
 * dictionaries only hold the counts that the check commands rebuild on each run and log.
 */
using UnityEngine;

[System.Serializable]
public class AtlasClass{
    public UIAtlas from;
    public UIAtlas to;
}

[System.Serializable]
public class FontClass
{
    public UIFont from;
    public UIFont to;
}
public class ChangeUIAtlas : MonoBehaviour{
    public AtlasClass atlasClass;
    public FontClass fontClass;
    private System.Collections.Generic.Dictionary<string, int> atlasMaps = new System.Collections.Generic.Dictionary<string, int>();
    private System.Collections.Generic.Dictionary<string, int> fontMaps = new System.Collections.Generic.Dictionary<string, int>();

    [ContextMenu("Change Atlas")]
    void changeAtlas()
    {
        // FindObjectsOfType returns only active loaded objects, so inactive sprites are neither
        // counted nor reassigned.
        UISprite[] uis = (UISprite[])GameObject.FindObjectsOfType(typeof(UISprite));
        int offCount = 0;
        int countIn = 0;
        
        Debug.Log("Total Sprite:" + uis.Length);

        for(int i = 0; i < uis.Length; i++) {
        // The comparison is by reference, so a sprite that uses a different atlas asset with the
        // same name counts as not using the target.
        if(uis[i].atlas == atlasClass.from) {
                uis[i].atlas = atlasClass.to;
                countIn++;
        } else {
                offCount++;
        }
        }
        
        Debug.Log("Using Target Atlas:" + countIn);
        Debug.Log("Not using Target Atlas:" + offCount);
    }

    [ContextMenu("Change Font")]
    void changeFonts()
    {
        UILabel[] uis = (UILabel[])GameObject.FindObjectsOfType(typeof(UILabel));
        int offCount = 0;
        int countIn = 0;

        Debug.Log("Total Font:" + uis.Length);

        for (int i = 0; i < uis.Length; i++)
        {
            if (uis[i].font == fontClass.from)
            {
                uis[i].font = fontClass.to;
                countIn++;
            }
            else
            {
                offCount++;
            }
        }

        Debug.Log("Using Target Font:" + countIn);
        Debug.Log("Not using Target Font:" + offCount);
    }

    [ContextMenu("Checking using Atlas in Scene")]
    void checkAtlas()
    {
        // The dictionary is replaced on each run so counts from an earlier check do not add up
        // with this one.
        atlasMaps = new System.Collections.Generic.Dictionary<string, int>();
        UISprite[] uis = (UISprite[])GameObject.FindObjectsOfType(typeof(UISprite));
        for(int i = 0; i < uis.Length; i++) { 
            if(!atlasMaps.ContainsKey( uis[i].atlas.name)) {
                atlasMaps.Add(uis[i].atlas.name, 0);
            }

            // Example: three sprites on atlas "A" and one on "B" log "A Total:3" and "B Total:1".
            atlasMaps[uis[i].atlas.name]++;
        }

        foreach ( System.Collections.Generic.KeyValuePair<string,int> kv in atlasMaps){
            Debug.Log(kv.Key + " Total:" + kv.Value);
        }
    }

    [ContextMenu("Checking using Font in Scene")]
    void checkFont()
    {
        // Counts the same way as checkAtlas, keyed by font name.
        fontMaps = new System.Collections.Generic.Dictionary<string, int>();
        UILabel[] uis = (UILabel[])GameObject.FindObjectsOfType(typeof(UILabel));
        for (int i = 0; i < uis.Length; i++)
        {
            if (!fontMaps.ContainsKey(uis[i].font.name))
            {
                fontMaps.Add(uis[i].font.name, 0);
            }

            fontMaps[uis[i].font.name]++;
        }

        foreach (System.Collections.Generic.KeyValuePair<string, int> kv in fontMaps)
        {
            Debug.Log(kv.Key + " Total:" + kv.Value);
        }
    }
}
