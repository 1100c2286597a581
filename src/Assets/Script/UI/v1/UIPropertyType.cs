// The properties MenuController publishes to UIPropertySprite/UIPropertySilder (no line names one yet).
[System.Serializable]
public enum UIPropertyType
{
}
