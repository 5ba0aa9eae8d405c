/*
 * Drives one card stack by setting its Animator's integer State parameter to 1 to show, 3 for
 * another player's sort and 2 at the end, and toggles the child cards' sprites and faces directly.
 */
using UnityEngine;

public class BugyiStackCardController : MonoBehaviour {
    public Animator animaController;
    // Use this for initialization
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Enables or disables the SpriteRenderer on every child card.
    /// </summary>
    public void onHideShowSprite(bool isShow) {
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = isShow;
        }
    }

    public void eventFlipShowCard(int countCard) {
        int childCountTotal = transform.childCount;
        // Out-of-range indexes are ignored.
        if (countCard < childCountTotal) {
            Transform cardCopy = transform.GetChild(countCard);
            CardModel cardModel = cardCopy.GetComponent<CardModel>();
            cardModel.ToggleFace(true);
        }
    }

    public void eventFLipShowAll() {
        for (int i = 0; i < transform.childCount; i++) {
            Transform cardCopy = transform.GetChild(i);
            CardModel cardModel = cardCopy.GetComponent<CardModel>();
            cardModel.ToggleFace(true);
        }
    }

    public void onShowCard() {
        animaController.SetInteger("State", 1);
    }
    /// <summary>
    /// Moves to 2 only from state 0 or 3; from 1 or any other value, the state is left unchanged.
    /// </summary>
    public void onShowCardEnd() {
        int state = animaController.GetInteger("State");
        if (state == 0) {
            animaController.SetInteger("State", 2);
        }else if (state == 3) {
            animaController.SetInteger("State", 2);
        }
    }

    public void onSortCardOther()
    {
        animaController.SetInteger("State", 3);
    }

    
}
