/*
 * The points badge beside a Shan hand: viewPointCard shows the points (0 to 9) as a sprite and the
 * text, hidePointCard and showPointCard hide and show the badge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShanPointCardController : MonoBehaviour
{
    public SpriteRenderer spritePoint;
    public List<Sprite> listSpritePoint;
    public Text txtPoint;

    public void viewPointCard(int pointCard)
    {
        if (pointCard >= 0 && pointCard < listSpritePoint.Count)
        {
            spritePoint.sprite = listSpritePoint[pointCard];
        }
        txtPoint.text = pointCard.ToString();
    }

    public void hidePointCard()
    {
        gameObject.SetActive(false);
    }

    public void showPointCard()
    {
        gameObject.SetActive(true);
    }
}
