/*
 * The dealer's shoe on the Shan and Bugyi tables. Its animator State is 1 while a round of cards is
 * dealt, 2 for a single card and 0 at rest; a single card returns to rest after oneShotTime.
 */
using System.Collections;
using UnityEngine;

public class ShanCarderController : MonoBehaviour
{
    public static ShanCarderController Instance;

    public Animator animaController;
    public float oneShotTime = 0.3f;

    void Awake()
    {
        Instance = this;
    }

    public void startDistributeCard()
    {
        animaController.SetInteger("State", 1);
    }

    public void stopDistributeCard()
    {
        animaController.SetInteger("State", 0);
    }

    public void startDistributeCardOneShot()
    {
        StopAllCoroutines();
        StartCoroutine(oneShot());
    }

    IEnumerator oneShot()
    {
        animaController.SetInteger("State", 2);
        yield return new WaitForSeconds(oneShotTime);
        stopDistributeCard();
    }
}
