/*
 * One row of the top-VIP list, from the top-VIP URL (JSON) or the game server's reply.
 */
using System;
using Sfs2X.Entities.Data;

[Serializable]
public class TopVipEntity
{
    public string playerName;
    public string avatar;
    public int avatarType;
    public long money;

    public static TopVipEntity Create(ISFSObject obj)
    {
        TopVipEntity entity = new TopVipEntity();
        entity.playerName = obj.GetUtfString("fullName");
        entity.avatar = obj.GetUtfString("avatar");
        entity.avatarType = obj.GetInt("avatarType");
        entity.money = obj.GetLong("money");
        return entity;
    }
}
