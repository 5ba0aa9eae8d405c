/*
 * Moves an emoji toward a target and, on arrival, starts its frozen animation, plays its sound and
 * destroys it after timeLive seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmojiMoveController : MonoBehaviour {

    public Animator controllAnima;
    public AudioClip soundEmoji;
    bool isMove;
    public float timeLive = 5f;

	// Use this for initialization
	void Start () {
        // Speed 0 holds the animation on its first frame until the emoji arrives.
        controllAnima.speed = 0;
    }
	
	// Update is called once per frame
	void Update () {
	}

    public bool IsMove {
        get {
            return isMove;
        }
        set {
            isMove = value;
        }
    }

    public void onMoveEmoji(Vector3 posDes) {
        StartCoroutine(onMoveProcess(posDes));
    }

    IEnumerator onMoveProcess(Vector3 posDes) {
        isMove = true;
        // At 35 units per second and a one-second cap, a target more than about 35 units away is
        // never reached. In that case the emoji stays frozen, silent and undestroyed, with IsMove
        // still true.
        float speedMove = 35f;
        float t = 0f;

        while (t<1) {
            t += Time.deltaTime;
            Vector3 posNext = Vector3.MoveTowards(transform.position, posDes, speedMove * Time.deltaTime);
            transform.position = posNext;
            if (posDes == transform.position) {
                isMove = false;
                controllAnima.speed = 1;
                // Destruction is delayed so the animation has timeLive seconds to play.
                Destroy(gameObject, timeLive);
                AudioAllManager.Instance.playSoundOneShot(soundEmoji);
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
