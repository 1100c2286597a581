/*
 * Holds event data: an event with its date window, repeat rule, priority and type, config whose
 * banners are keyed by string, a per-event shown count, and a user name and password pair.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class EventData
{
    public int event_id;

    //their config data is nested data
    public DateTime start_date;
    public DateTime end_date;
    public DateTime now;
    public string repeats;
    public int priority;
    public string type;

    public EventConfigData eventConfigData = new EventConfigData();
}

public class EventConfigData
{
    public string default_lang;
    public int delete;
    public int disable;
    /// <summary>
    /// Created empty, so a new config can take banners without a null check.
    /// </summary>
    public Dictionary<string, EventBannerData> eventBannerDatas = new Dictionary<string, EventBannerData>();
}

public class EventBannerData
{
    public string language;
    public string imgsd;
    public string imghd;
    public string linkurl;
}

public class EventSave
{
    public int event_id;
    public int shownCount;
}

public class EventUserData
{
    public string user_name;
    public string user_passwd;
}
