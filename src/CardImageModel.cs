/*
 * Lets the player drag one card of a hand to swap it with another. On pointer down the card is
 * detached to SortCardController's transform and follows the mouse in Update. A temporary
 * Rigidbody2D and a trigger collider let it detect cards named "Card" plus a number, and the card
 * under it is dimmed as the swap target. On release, names and positions are exchanged with that
 * target and the card returns to its list. SortCardController is then asked to update positions,
 * sort and play its end animation. Its IsSelectOneCard flag keeps a second card from being picked
 * up during a drag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CardImageModel : MonoBehaviour,   IPointerDownHandler, IPointerUpHandler
{
 
    /// <summary>
    /// True only during this card's own drag, between an accepted pointer down and the matching
    /// pointer up.
    /// </summary>
    bool isSelectCard = false;

    BoxCollider2D boxColliderCard;

    public List<Sprite> listCardFace;

    public Image imgCard;
    private int cardIndex = -1;

    public float smoothTime = 0.5f;

    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// The slot the card returns to on release; after a swap it holds the target's old position
    /// instead.
    /// </summary>
    private Vector3 posStartDown;

    /// <summary>
    /// The card currently under the dragged one, dimmed as the swap target, or null.
    /// </summary>
    GameObject cardSwith = null;

    private Transform transformListGame = null;
    public int CardIndex
    {
        get
        {
            return cardIndex;
        }

        set
        {
            cardIndex = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        boxColliderCard = GetComponent<BoxCollider2D>();
        // The original parent is kept so the card can be put back into it after a drag.
        transformListGame = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        if(isSelectCard)
        {
            Vector3 targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
             // SmoothDamp eases the card toward the mouse over about smoothTime seconds instead of
             // snapping, carrying its speed in velocity between frames.
             transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
        }

    }

    public void onSetIndexCard(int indexCardSet)
    {
        cardIndex = indexCardSet;
        // The index is stored even when out of range, but the sprite then stays unchanged.
        if (cardIndex >= 0 && cardIndex < listCardFace.Count)
        {
            imgCard.sprite = listCardFace[cardIndex];
        }
    }

    public void onHideShowSprite(bool isShow)
    {
        imgCard.enabled = isShow;
    }

    public  void OnPointerDown(PointerEventData pointerEventData)
    {
        // The shared flag lets only one card be dragged at a time; a press while another card is
        // held does nothing.
        if(!SortCardController.Instance.IsSelectOneCard)
        {
            SortCardController.Instance.IsSelectOneCard = true;
            isSelectCard = true;
            posStartDown = transform.position;
            // Unity sends trigger callbacks only when one of the colliders has a Rigidbody2D. This
            // one has zero gravity so it does not fall, and it is destroyed again on release.
            Rigidbody2D rb = gameObject.AddComponent(typeof(Rigidbody2D)) as Rigidbody2D;
            rb.isKinematic = false;
            rb.gravityScale = 0.0f;
            boxColliderCard.isTrigger = true;
            transform.SetParent(SortCardController.Instance.transform, false);
        }
        

    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
        if (isSelectCard)
        {
            SortCardController.Instance.IsSelectOneCard = false;
            transform.SetParent(transformListGame, false);
            // Swapping names along with positions keeps each "CardN" name attached to its slot,
            // and the target returns to its full alpha.
            if (cardSwith!=null)
            {
                Vector3 pos = cardSwith.transform.position;
                string namePre = this.gameObject.name;
                this.gameObject.name = cardSwith.name;
                cardSwith.name = namePre;
                cardSwith.transform.position = posStartDown;
                posStartDown = pos;
                cardSwith.GetComponent<CardImageModel>().onDimCard(false);
                cardSwith = null;
            }
            transform.position = posStartDown;
            isSelectCard = false;
            posStartDown = Vector3.zero;
            Rigidbody2D rb = this.gameObject.GetComponent<Rigidbody2D>();
            Destroy(rb);
            boxColliderCard.isTrigger = false;
            // These three calls come after the card is back in its list with its collider
            // restored, so the sort sees the final layout.
            SortCardController.Instance.onUpdatePosCard();
            SortCardController.Instance.onProcessSortCard();

            SortCardController.Instance.onShowAniEndCard();
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isSelectCard)
        {
            string nameCardColl = collision.gameObject.name;
            if(nameCardColl.StartsWith("Card"))
            {
                string output = nameCardColl.Replace("Card", string.Empty);
                int indexCard = -1;
                // int.TryParse yields 0 when the text after "Card" is not a number, so the index
                // check rejects only negative numbers.
                int.TryParse(output, out indexCard);
                if(indexCard >=0)
                {
                    // Only one target is dimmed at a time; moving onto a new card restores the
                    // previous one.
                    if (cardSwith != null)
                    {
                        cardSwith.GetComponent<CardImageModel>().onDimCard(false);
                    }
                    collision.gameObject.GetComponent<CardImageModel>().onDimCard(true);
                    cardSwith = collision.gameObject;
                }
            }
        }

    }


    private void OnTriggerExit2D(Collider2D collision)
    {
        if (isSelectCard)
        {
             
            string nameCardColl = collision.gameObject.name;
            if (nameCardColl.StartsWith("Card"))
            {
                string output = nameCardColl.Replace("Card", string.Empty);
                int indexCard = -1;
                int.TryParse(output, out indexCard);
                // Leaving a card clears the target only if it is the current one, so exiting an
                // older overlap does not drop a newer target.
                if (indexCard >= 0 && collision.gameObject == cardSwith)
                {
                    cardSwith = null;
                    collision.gameObject.GetComponent<CardImageModel>().onDimCard(false);
                }
            }
        }
    }

    public void onDimCard(bool isDim)
    {
        Color c = imgCard.color;
        if (isDim)
        {
            // 0.3 alpha marks the swap target, and 1 restores the card to full opacity.
            c.a = 0.3f;
        }
        else
        {
            c.a = 1f;
        }
        imgCard.color = c;
    }
}
