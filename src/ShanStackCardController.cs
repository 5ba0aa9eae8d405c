/*
 * A player's stack of cards on the Shan table (the older dealing, the whole stack at once). Each
 * call plays one animator State and turns every card of the stack to the side its isFaceUp names:
 * 1 fans out and turns up my two cards, 2 fans out another player's two cards, 3 and 4 do the same
 * with three cards, 5 turns up a hand at showdown.
 */
using UnityEngine;

public class ShanStackCardController : MonoBehaviour
{
    private void playState(int state)
    {
        GetComponent<Animator>().SetInteger("State", state);
        foreach (Transform card in transform)
        {
            card.GetComponent<CardModel>().ToggleFace();
        }
    }

    public void startXoeAndLat()
    {
        playState(1);
    }

    public void startXoeBai()
    {
        playState(2);
    }

    public void startXoeAndLatLa3()
    {
        playState(3);
    }

    public void startXoeBai3La()
    {
        playState(4);
    }

    public void startLatBai()
    {
        playState(5);
    }
}
