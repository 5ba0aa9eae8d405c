/*
 * Keeps one instance alive across scenes, holding shared sprites, popup states and key formats,
 * and turns a description key into a sprite through the config's name map and the language bundle.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonData : MonoBehaviour
{
    public static CommonData Instance;
    private void Awake()
    {
        // Each Awake overwrites Instance, so the last copy to wake wins.
        Instance = this;
        DontDestroyOnLoad(this);
    }
    public static string BM_ON_KEY = "bommau_{0}_ON";
    public static string BM_OFF_KEY = "bommau_{0}_OFF";

    public enum PopupState
    {
        Default,
        OnShow,
        OnHide
    }
    public List<Sprite> avatarSprites;
    public List<Sprite> bmChipIconSprites;

    public Sprite GetAssetBundleSprite(string key)
    {
        if (!string.IsNullOrEmpty(key) && ConfigClientManager.ClientConfig.mapDesToName.ContainsKey(key))
        {
            string assetName = ConfigClientManager.ClientConfig.mapDesToName[key];

            if (LoadAssetBundle.Instance.AssetBundleLang.Contains(assetName))
            {
                Texture2D texture2d = LoadAssetBundle.Instance.AssetBundleLang.LoadAsset<Texture2D>(assetName);
                // A new centred sprite is built on every call, at 100 pixels per unit.
                Sprite spriteStore = Sprite.Create(texture2d, new Rect(0.0f, 0.0f, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f), 100.0f);
                return spriteStore;
            }
        }
        // Null covers an empty key, an unmapped key or a name missing from the bundle.
        return null;
    }
}
