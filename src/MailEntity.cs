/*
 * One inbox mail (a safe sent by a friend): its id, sender, note, time and chips.
 */
using Sfs2X.Entities.Data;

public class MailEntity
{
    public int safeId;
    public string fromUser;
    public string note;
    public string time;
    public long money;

    public static MailEntity Create(ISFSObject obj)
    {
        MailEntity entity = new MailEntity();
        entity.safeId = obj.GetInt("safeId");
        entity.fromUser = obj.GetUtfString("fromUser");
        entity.note = obj.GetUtfString("note");
        entity.time = obj.GetUtfString("time");
        entity.money = obj.GetLong("money");
        return entity;
    }
}
