/*
 * A player's stack of cards on the Shan table (dealt one by one into place). Each call plays one
 * animator State and turns every card of the stack to the side its isFaceUp names: 1 fans out the
 * first two cards, 2 turns up the cards left face down, 3 fans out three cards, 4 shows a hand at
 * showdown. isStackStateOneUp is true while a shown card of my hand still waits face down.
 */
using UnityEngine;

public class ShanStackCardNewController : MonoBehaviour
{
    private void playState(int state)
    {
        GetComponent<Animator>().SetInteger("State", state);
        foreach (Transform card in transform)
        {
            card.GetComponent<CardModel>().ToggleFace();
        }
    }

    public void onShow2Card()
    {
        playState(1);
    }

    public void onShowCardLast()
    {
        playState(2);
    }

    public void onXoeBai3OneMoreCard()
    {
        playState(3);
    }

    public void onShowCard()
    {
        playState(4);
    }

    // Names my cards apart from the others' so that a touch on them is known as mine.
    public void onSetCardNameMe()
    {
        gameObject.name = "StackCardMe";
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).name = "CardMe" + i;
        }
    }

    public bool isStackStateOneUp()
    {
        foreach (Transform card in transform)
        {
            CardModel cardModel = card.GetComponent<CardModel>();
            if (cardModel.getSpriteRenderer().enabled && !cardModel.isFaceUp)
            {
                return true;
            }
        }
        return false;
    }
}
