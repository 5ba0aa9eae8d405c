/*
 * Parses one language's text pack into a language code, a display name and a map from text key to
 * translated message; isError stays true if anything throws.
 */
using System.Collections.Generic;
using System;

public class LanguageText
{
    public string lang;
    public string name;
    public Dictionary<string, string> mapDesWithText;
    public bool isError;

    public LanguageText(JSONObject jsonObject)
    {
        this.isError = true;
        try
        {
            // Expects a positional array: language code, display name, then the list of des/msg
            // entries.
            JSONObject jLang = jsonObject.list[0];
            this.lang = jLang.str;
            JSONObject jName = jsonObject.list[1];
            this.name = jName.str;
            JSONObject jData = jsonObject.list[2];
            this.mapDesWithText = new Dictionary<string, string>();
            foreach (JSONObject jElement in jData.list)
            {
                string des = string.Empty;
                string message = string.Empty;
                for (int i = 0; i < jElement.list.Count; i++)
                {
                    string k = jElement.keys[i];
                    JSONObject j = jElement.list[i];
                    if (k == "des")
                    {
                        des = j.str;
                    }
                    else if (k == "msg")
                    {
                        message = j.str;
                    }
                }
                // Entries with an empty des are dropped and the first of duplicate keys wins; a
                // missing msg maps to an empty string.
                if (!this.mapDesWithText.ContainsKey(des) && des != string.Empty)
                {
                    this.mapDesWithText.Add(des, message);
                }
            }
            this.isError = false;
        }
        catch (Exception)
        {
        }
    }
}
