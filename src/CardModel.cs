/*
 * One playing card on the table (a sprite in the world). cardIndex picks its face from listCardFace;
 * isFaceUp says which side ToggleFace shows: the face by index, or cardBack. The dealing code waits on
 * isMoveDone while it flies a card, and greys out the cards of a losing hand with changeColorCard.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardModel : MonoBehaviour
{
    public List<Sprite> listCardFace;
    public Sprite cardBack;
    public int cardIndex = -1;
    public bool isFaceUp;
    public bool isMoveDone;

    private SpriteRenderer spriteRenderer;

    public SpriteRenderer getSpriteRenderer()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        return spriteRenderer;
    }

    // Shows the side that isFaceUp names.
    public void ToggleFace()
    {
        ToggleFace(isFaceUp);
    }

    public void ToggleFace(bool showFace)
    {
        isFaceUp = showFace;
        if (showFace && cardIndex >= 0 && cardIndex < listCardFace.Count)
        {
            getSpriteRenderer().sprite = listCardFace[cardIndex];
        }
        else
        {
            getSpriteRenderer().sprite = cardBack;
        }
    }

    public void hideShowSpriteRenderer(bool isShow)
    {
        getSpriteRenderer().enabled = isShow;
    }

    public void setSortingOrder(int order)
    {
        getSpriteRenderer().sortingOrder = order;
    }

    public void changeColorCard(bool isGray)
    {
        getSpriteRenderer().color = isGray ? Color.gray : Color.white;
    }
}
