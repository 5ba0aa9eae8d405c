/*
 * Holds one bet (door, amount, count and user id), built empty or read from a SmartFoxServer
 * object by fixed key names.
 */
using Sfs2X.Entities.Data;

public class BettingInfoEntity {

    public int door;
    public long money;
    public int count;
    public int userId;

    public BettingInfoEntity() {

    }

    public BettingInfoEntity(SFSObject sfsBetting)
    {
        door = sfsBetting.GetInt("door");
        // The amount is read as a long while the other fields are ints, so the sender must store
        // money as a long.
        money = sfsBetting.GetLong("money");
        count = sfsBetting.GetInt("count");
        userId = sfsBetting.GetInt("userId");
    }
}
