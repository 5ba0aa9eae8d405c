/*
 * Holds one payment channel's id and names plus its item list. The list keeps at most one item per
 * amount.
 */
using System.Collections.Generic;

[System.Serializable]
public class BomMauChanelInfo
{
    public int ChanelId { get; set; }
    public string ChanelName { get; set; }
    public string DisplayName { get; set; }
    public List<BomMauItemEntity> _bommauItems;

    public BomMauChanelInfo()
    {
        _bommauItems = new List<BomMauItemEntity>();
    }

    public List<BomMauItemEntity> BomMauItems => _bommauItems;

    public void AddBomMauItem(BomMauItemEntity item)
    {
        // Rebuilds the list if the public field was set to null.
        if (_bommauItems == null)
        {
            _bommauItems = new List<BomMauItemEntity>();
        }

        // Items are matched by amount only, so the first item added for each amount is kept and
        // later ones are dropped.
        var itemObj =
            _bommauItems.Find(x => x.amount == item.amount);

        if (itemObj == null)
        {
            _bommauItems.Add(item);
        }
    }
}
