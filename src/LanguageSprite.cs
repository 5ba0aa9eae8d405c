/*
 * Parses one language's sprite pack from JSON into a language code and a list of sprite
 * descriptions, and sets isError false only when parsing finishes.
 */
using System.Collections.Generic;
using System;

public class LanguageSprite
{
    public string lang;
    public List<SpriteEntity> data;
    public bool isError;

    public LanguageSprite(JSONObject jsonObject)
    {
        this.isError = true;
        try
        {
            // Entries are read by position: index 0 is the language code and index 1 the sprite
            // array, so a shorter list throws and leaves isError true.
            JSONObject jLang = jsonObject.list[0];
            this.lang = jLang.str;
            JSONObject jData = jsonObject.list[1];
            this.data = new List<SpriteEntity>();
            foreach (JSONObject jElement in jData.list)
            {
                SpriteEntity spriteInfo = new SpriteEntity();
                // Keys are matched by name, so their order inside a sprite does not matter and
                // unknown keys are ignored; width and height are truncated to int.
                for (int i = 0; i < jElement.list.Count; i++)
                {
                    string k = jElement.keys[i];
                    JSONObject j = jElement.list[i];
                    if (k == "des")
                    {
                        spriteInfo.des = j.str;
                    }
                    else if (k == "name")
                    {
                        spriteInfo.name = j.str;
                    }
                    else if (k == "url")
                    {
                        spriteInfo.url = j.str;
                    }
                    else if (k == "width")
                    {
                        spriteInfo.width = (int)j.n;
                    }
                    else if (k == "height")
                    {
                        spriteInfo.height = (int)j.n;
                    }
                }
                this.data.Add(spriteInfo);
            }
            this.isError = false;
        }
        catch (Exception)
        {
        }
    }
}
