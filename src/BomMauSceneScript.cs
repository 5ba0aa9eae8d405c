/*
 * The chip shop scene: the player's avatar panel, a tab per payment channel (from
 * LobbyManager.BomMauChanelInfos) in one toggle group, and the package tiles of the channel whose
 * tab is on; a tile's click buys its store item through GPManager. Server notices show as in-game
 * notices.
 */
using UnityEngine;

public class BomMauSceneScript : MonoBehaviour
{
    public GameObject panelAvatar;
    public Canvas canvasMain;
    public GameObject ingameNotifyPrefab;

    public GameObject chanelItemPrefab;
    public Transform chanelContent;
    public CustomToggleGroup chanelToggleGroup;

    public GameObject bommauItemPrefab;
    public Transform bommauItemContent;

    /// <summary>
    /// The notice is parented with worldPositionStays false, so it keeps its prefab layout inside
    /// the canvas.
    /// </summary>
    public void ShowNotify(string content)
    {
        GameObject gameObj = Instantiate(ingameNotifyPrefab);
        gameObj.GetComponent<IngameNotifyController>().Show(content, 1);
        gameObj.transform.SetParent(canvasMain.transform, false);
    }

    // builds the channel tabs and turns the first one on
    public void SetActiveChanel()
    {
        // Clearing first means a repeated call rebuilds the tabs instead of adding to them.
        ClearChildren(chanelContent);
        bool isFirst = true;
        // Tabs appear in the enumeration order of the dictionary's values, and the first of them
        // is turned on.
        foreach (BomMauChanelInfo chanel in LobbyManager.Instance.BomMauChanelInfos.Values)
        {
            GameObject chanelObj = Instantiate(chanelItemPrefab);
            BomMauChanelItemScript chanelScript = chanelObj.GetComponent<BomMauChanelItemScript>();
            chanelScript.ChanelId = chanel.ChanelId;
            chanelScript.SetChanelName(chanel.DisplayName);
            chanelScript.SetToggleGroup(chanelToggleGroup);
            // Only a tab turning on rebuilds the tiles; the tab turning off in the same switch is
            // ignored.
            chanelScript.SetOnValueChangeCallback((chanelId, chanelName, isOn) =>
            {
                if (isOn)
                {
                    ShowChanelItems(chanelId);
                }
            });
            chanelObj.transform.SetParent(chanelContent, false);
            if (isFirst)
            {
                isFirst = false;
                chanelScript.SetIsOn(true);
                // ShowChanelItems clears its content first, so if SetIsOn has already raised the
                // callback, this second call simply rebuilds the same tiles.
                ShowChanelItems(chanel.ChanelId);
            }
        }
    }

    private void ShowChanelItems(int chanelId)
    {
        ClearChildren(bommauItemContent);
        // The channel id must be a key of BomMauChanelInfos; otherwise the indexer throws
        // KeyNotFoundException.
        BomMauChanelInfo chanel = LobbyManager.Instance.BomMauChanelInfos[chanelId];
        for (int i = 0; i < chanel.BomMauItems.Count; i++)
        {
            BomMauItemEntity entity = chanel.BomMauItems[i];
            GameObject itemObj = Instantiate(bommauItemPrefab);
            BomMauItemScript itemScript = itemObj.GetComponent<BomMauItemScript>();
            // The chip icon is chosen by the tile's position, not by its item. Tiles past the end
            // of the sprite list keep the prefab's image.
            if (CommonData.Instance != null && CommonData.Instance.bmChipIconSprites != null && i < CommonData.Instance.bmChipIconSprites.Count)
            {
                itemScript.SetImageChip(CommonData.Instance.bmChipIconSprites[i]);
            }
            itemScript.SetTextChip(entity.chip);
            itemScript.SetTextPromote(entity.oldChip, entity.plus);
            // An empty currency falls back to the usd price labelled "USD"; otherwise amount is
            // shown with its own currency.
            if (string.IsNullOrEmpty(entity.currency))
            {
                itemScript.SetTextPrice(entity.usd, "USD");
            }
            else
            {
                itemScript.SetTextPrice(entity.amount, entity.currency);
            }
            // entity is declared inside the loop, so each closure captures its own item and each
            // tile buys its own product.
            itemScript.SetOnItemCkicked(() => GPManager.Instance.BuyProductID(entity.itemidAndroid));
            itemObj.transform.SetParent(bommauItemContent, false);
        }
    }

    private void ClearChildren(Transform parent)
    {
        // Unity destroys objects at the end of the frame, so childCount does not drop during the
        // loop and every child is still reached.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
}
