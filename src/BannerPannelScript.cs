/*
 * Loads a banner image from a local file into a UI button, then shows or hides it through a
 * BannerAnimController on the same GameObject. ShowBanner does nothing until LoadBanner has stored
 * a banner entity. The isShowing flag keeps show and close from replaying the animation. A click
 * on the image passes the stored entity to onClickBannerEvent. The close button and the
 * IPopupManager close hook both go through CloseBanner.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class BannerPannelScript : MonoBehaviour, IPopupManager
{
    /// <summary>
    /// Each instance sets this in its own Awake, so it points to the most recently awakened one.
    /// </summary>
    public static BannerPannelScript Instance;
    public GameObject bnImgBtn;
    public GameObject bnCloseBtn;

    public string bnPath = string.Empty;

    public bool isShowing;
    public Action<BNEntity> onClickBannerEvent;
    private BNEntity bannerEntityObj;

    private void Awake()
    {
        Instance = this;

        SetupUI();
    }

    private void Start()
    {
        SetupData();
    }

    private void Update()
    {
    }


    public void ShowBanner()
    {
        // Requires a stored entity, so nothing appears if no file was found or loading threw.
        if ((bannerEntityObj != null) && !isShowing)
        {
            GetComponent<BannerAnimController>().ShowBanner(true);
            isShowing = true;
        }
    }

    public void CloseBanner()
    {
        if (isShowing)
        {
            GetComponent<BannerAnimController>().ShowBanner(false);
            isShowing = false;
        }
    }

    private void SetupUI()
    {
    }

    private void SetupData()
    {
    }

    public void OnClickCloseBtn()
    {
        CloseBanner();
    }

    public void OnClickBnBtn()
    {
        if (onClickBannerEvent != null)
        {
            onClickBannerEvent(bannerEntityObj);
        }
    }

    // interface implementation
    public void IPopupManagerOnCloseInvoke()
    {
        CloseBanner();
    }

    public void LoadBanner(BNEntity banner)
    {
        var bnPathLocal = banner.PathLocal();
        // A missing file is ignored, leaving any previously loaded banner and entity in place.
        if (File.Exists(bnPathLocal))
        {
            float width = banner.w;
            float height = banner.h;

            try
            {
                var fileData = File.ReadAllBytes(bnPathLocal);
                // LoadImage replaces this initial size with the decoded image's size, which is why
                // the sprite rect below reads t2d.width and t2d.height.
                var t2d = new Texture2D((int)width, (int)height);
                t2d.LoadImage(fileData);

                // Pivot (0,0) anchors the sprite at its bottom-left corner.
                bnImgBtn.GetComponent<Image>().sprite = Sprite.Create(t2d,
                    new Rect(0, 0, t2d.width, t2d.height),
                    new Vector2(0, 0));

                var bnScale = banner.GetImgScale();

                bnImgBtn.GetComponent<RectTransform>().localScale = new Vector3(0.989f, 0.989f, 1);


                // Assigned only after the sprite is set, so an exception keeps the earlier entity.
                bannerEntityObj = banner;
            }
            catch (Exception ex)
            {
                Debug.Log("error read file:" + ex);
            }
        }
    }
}
