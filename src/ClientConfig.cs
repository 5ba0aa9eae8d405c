/*
 * The client config read at boot (jsonConfigClient.json): whether an update is forced, the newest
 * client version, the store URL, and the language's map from a description key to an asset name
 * ("mapDesToName": {"<lang>": {"<des>": "<name>"}}, falling back to "en").
 */
using System.Collections.Generic;

public class ClientConfig
{
    public bool isForceUpdate;
    public string versionClientNew = string.Empty;
    public string androidStore = string.Empty;
    public Dictionary<string, string> mapDesToName = new Dictionary<string, string>();

    public ClientConfig(JSONObject jsonObject, string lang)
    {
        for (int i = 0; i < jsonObject.list.Count; i++)
        {
            string k = jsonObject.keys[i];
            JSONObject j = jsonObject.list[i];
            if (k == "isForceUpdate")
            {
                this.isForceUpdate = j.b;
            }
            else if (k == "versionClientNew")
            {
                this.versionClientNew = j.str;
            }
            else if (k == "androidStore")
            {
                this.androidStore = j.str;
            }
            else if (k == "mapDesToName")
            {
                JSONObject jLang = j.GetField(lang) ?? j.GetField("en");
                for (int ii = 0; jLang != null && ii < jLang.list.Count; ii++)
                {
                    this.mapDesToName[jLang.keys[ii]] = jLang.list[ii].str;
                }
            }
        }
    }
}
