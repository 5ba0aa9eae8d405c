/*
 * Applies localized content to the Hilo screen once at startup: it writes three button labels from
 * the language text table and replaces the background image with a texture loaded from the
 * language asset bundle. Each step runs only if its own manager reports that it is initialized.
 */
using UnityEngine;
using UnityEngine.UI;

public class HiloLanguageSprite : MonoBehaviour
{
    public Image img_bg2;

    public Text bt_rebet;
    public Text bt_double_bet;
    public Text bt_cancel;

    public Sprite sprite_bg2_my;
    public Sprite sprite_bg2_en;

    // Start is called before the first frame update
    void Start()
    {
        // The two checks are independent, so labels can be localized even when the client config
        // is not ready, and the reverse.
        if (TextLanguageManager.IsInitialized)
        {
            onChangeText();
        }

        if(ConfigClientManager.IsInitialized)
        {
            onChangeSpriteBundle();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void onChangeSprite()
    {
        // Only the stored value "my" swaps the sprite; any other language leaves the image as it
        // is.
        if(PlayerPrefs.GetString("SELRILIA.systemLanguage") == "my")
        {
            img_bg2.sprite = sprite_bg2_my;
        }
    }

    private void onChangeSpriteBundle()
    {
        if(ConfigClientManager.ClientConfig.mapDesToName.ContainsKey("hilo_sprite_table"))
        {
            string sprite_name = ConfigClientManager.ClientConfig.mapDesToName["hilo_sprite_table"];    
            if(LoadAssetBundle.Instance.AssetBundleLang.Contains(sprite_name))
            {
                Texture2D texture = LoadAssetBundle.Instance.AssetBundleLang.LoadAsset<Texture2D>(sprite_name);
                // The sprite spans the whole texture with a centered pivot at 100 pixels per unit,
                // so a 512x256 texture becomes a 5.12 by 2.56 unit sprite.
                Sprite pic_back = Sprite.Create(texture, 
                                            new Rect(0f, 0f, texture.width, texture.height), 
                                            new Vector2(0.5f, 0.5f), 100);
                img_bg2.sprite = pic_back;
            }
        }
    }

    private void onChangeText()
    {
        // A missing key leaves that label's existing text unchanged.
        if(TextLanguageManager.MapText.ContainsKey("hilo_bt_rebet"))
        {
            bt_rebet.text = TextLanguageManager.MapText["hilo_bt_rebet"];
        }

        if(TextLanguageManager.MapText.ContainsKey("hilo_bt_double_bet"))
        {
            bt_double_bet.text = TextLanguageManager.MapText["hilo_bt_double_bet"];
        }

        if(TextLanguageManager.MapText.ContainsKey("hilo_bt_cancel"))
        {
            bt_cancel.text = TextLanguageManager.MapText["hilo_bt_cancel"];
        }
    }
}
