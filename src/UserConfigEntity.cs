/*
 * The user config (rs.json) read at boot and at preload: the game-server address setting, the
 * top-VIP, chip-shop and banner URLs, the fanpage and group links, and the games to highlight or
 * auto-join with their VIP levels.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserConfigEntity
{
    public string khash;
    public string vipUrl;
    public string uBmCf;
    public string popUpInGame;
    public string fp_url;
    public string gr_url;
    public int auto_level;
    public int user_vip_autojr;
    public List<string> game_highlight;
    public List<string> game_autojr;
}
