/*
 * Fills one purchasable item's UI: the chip image, the chip amount, an optional promotion line and
 * a price. Clicks are forwarded to a callback set through SetOnItemCkicked.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BomMauItemScript : MonoBehaviour
{
    public GameObject bommauItem;
    public Image imageChip;
    public GameObject textChip;
    public GameObject textPromoteChip;
    public Text textPrice;

    public Action itemClickCallback;

    public void SetImageChip(Sprite sprite)
    {
        imageChip.sprite = sprite;
    }

    public void SetTextChip(double chip)
    {
        textChip.GetComponent<TextMeshProUGUI>().text = TextUtils.FormatChips(chip);
    }

    public void SetTextPromote(double oldChip, long plus)
    {
        // A zero or negative bonus clears the promotion text. Otherwise TEXT_LABEL_PROMOTE_CHIP is
        // filled with the formatted old chip count and the raw bonus.
        if (plus > 0)
        {
            textPromoteChip.GetComponent<TextMeshProUGUI>().text = string.Format(
                TextDefined.TEXT_LABEL_PROMOTE_CHIP,
                TextUtils.FormatChips(oldChip), plus);
        }
        else
        {
            textPromoteChip.GetComponent<TextMeshProUGUI>().text = string.Empty;
        }
    }

    public void SetTextPrice(double price, string currency)
    {
        // Currency is compared after ToUpper and always shown uppercased, so "usd" matches and
        // displays as USD. USD prices use the price formatter; any other currency uses the chip
        // formatter.
        if (currency.ToUpper().Equals("USD"))
        {
            textPrice.text = TextUtils.FormatPrice(price) + " " + currency.ToUpper();
        }
        else
        {
            textPrice.text = TextUtils.FormatChips(price) + " " + currency.ToUpper();
        }
    }

    /// <summary>
    /// Shows the string exactly as given, with no formatting or currency suffix.
    /// </summary>
    public void SetTextPrice(string price)
    {
        textPrice.text = price;
    }

    public void OnItemClicked()
    {
        if (itemClickCallback != null)
        {
            itemClickCallback();
        }
    }

    public void SetOnItemCkicked(Action callback)
    {
        itemClickCallback = callback;
    }
}
