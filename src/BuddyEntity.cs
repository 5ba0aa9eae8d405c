/*
 * Turns either a server object or a SmartFox buddy into one flat record of id, name, avatar and
 * online state; both factories mark the result as Friend.
 */
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class BuddyEntity
{
    public enum BuddyType
    {
        Friend,
        Guest
    }

    public int userId;
    public string fullName;
    public string avatar;
    public int avatarType;
    public string accountName;
    public BuddyType buddyType;
    public bool isOnline;

    public static BuddyEntity Create(ISFSObject obj)
    {
        BuddyEntity entity = new BuddyEntity();
        // A null object yields userId -1 as a marker, with the other fields left at their
        // defaults.
        if (obj != null)
        {
            entity.userId = obj.GetInt("userId");
            entity.fullName = obj.GetUtfString("fullName");
            entity.avatar = obj.GetUtfString("avatar");
            entity.avatarType = obj.GetInt("avatarType");
            entity.accountName = obj.GetUtfString("accountName");
            entity.buddyType = BuddyType.Friend;
            entity.isOnline = false;
        }
        else
        {
            entity.userId = -1;
        }
        return entity;
    }

    public static BuddyEntity Create(Buddy buddy)
    {
        BuddyEntity entity = new BuddyEntity();
        if (buddy != null)
        {
            // Buddies that carry a $userId variable supply their profile through buddy variables;
            // the others take id and name from the buddy itself and get no avatar.
            if (buddy.ContainsVariable("$userId"))
            {
                // buddy info
                entity.userId = buddy.GetVariable("$userId").GetIntValue();
                entity.fullName = buddy.GetVariable("$fullName").GetStringValue();
                entity.avatar = buddy.GetVariable("$avatar").GetStringValue();
                entity.avatarType = buddy.GetVariable("$avatarType").GetIntValue();
            }
            else
            {
                // guest
                entity.userId = buddy.Id;
                entity.fullName = buddy.Name;
                entity.avatar = string.Empty;
                entity.avatarType = 0;
            }
            // accountName is always the buddy name, and a null buddy returns an entity with userId
            // 0 rather than -1.
            entity.accountName = buddy.Name;
            entity.buddyType = BuddyType.Friend;
            entity.isOnline = buddy.IsOnline;
        }
        return entity;
    }
}
