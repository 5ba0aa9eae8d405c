/*
 * Builds one purchasable item from a server SFSObject, copying its per-platform store ids, title,
 * price and chip values.
 */
using Sfs2X.Entities.Data;

public class BomMauItemEntity
{
    public string itemidAndroid;
    public string itemidIos;
    public string title;
    public double amount;
    public double chip;
    public double oldChip;
    public long plus;
    public double usd;
    public string currency;

    public static BomMauItemEntity Create(ISFSObject obj)
    {
        BomMauItemEntity entity = new BomMauItemEntity();
        entity.itemidAndroid = obj.GetUtfString("itemidAndroid");
        entity.itemidIos = obj.GetUtfString("itemidIos");
        entity.title = obj.GetUtfString("title");
        entity.amount = obj.GetDouble("amount");
        // chip and oldchip are read as longs and widened to double; the old value uses the
        // lower-case key oldchip.
        entity.chip = obj.GetLong("chip");
        entity.oldChip = obj.GetLong("oldchip");
        entity.plus = obj.GetLong("plus");
        entity.usd = obj.GetDouble("usd");
        // currency is optional, and when the key is absent the field stays null.
        if (obj.ContainsKey("currency"))
        {
            entity.currency = obj.GetUtfString("currency");
        }
        return entity;
    }
}
