/*
 * Shows and hides the banner's content panel.
 */
using UnityEngine;

public class BannerAnimController : MonoBehaviour
{
    public GameObject panelBanner;

    public void ShowBanner(bool isShow)
    {
        panelBanner.SetActive(isShow);
    }
}
