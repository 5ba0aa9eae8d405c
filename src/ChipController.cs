/*
 * Moves a chip sprite to a target, with a chosen face and draw order. There are straight, slightly
 * scattered and three-leg arcing moves, each run as a coroutine. MoveChipDone fires when most
 * moves start and again when they end; the raise move fires it at neither point. isMove is set
 * when a move begins and cleared only when the chip sits exactly on the final target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ChipController : MonoBehaviour {
    public float move_speed;
    public AnimationCurve scaleCurve;

    public List<Sprite> listSprite;
    public Sprite spriteAllIn;

    /// <summary>
    /// -1 selects the all-in sprite; 0 and up index listSprite.
    /// </summary>
    public int indexView = 0;

    /// <summary>
    /// Fetched lazily in ToggleFace and setSortingLayout as well, in case they run before Awake.
    /// </summary>
    SpriteRenderer spriteRender;

    public event ChipEventHandler MoveChipDone;

    public bool isMove = false;

    void Awake()
    {
        spriteRender = GetComponent<SpriteRenderer>();
    }

    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ToggleFace()
    {
        if (spriteRender == null) {
            spriteRender = GetComponent<SpriteRenderer>();
        }

        if (indexView == -1)
        {
            spriteRender.sprite = spriteAllIn;
        } else
        {
            // An index outside listSprite leaves the current sprite unchanged.
            if (indexView >= 0 && indexView < listSprite.Count)
            {
                spriteRender.sprite = listSprite[indexView];
            }
        }
    }

    // Set cái lớp cho cái chip
    public void setSortingLayout(int index) {
        if (spriteRender == null) {
            spriteRender = GetComponent<SpriteRenderer>();
        }

        // Higher orders draw on top, so stacked chips can be layered by giving each a larger
        // index.
        spriteRender.sortingOrder = index;
    }

    #region public method move
    /// <summary>
    /// The target is scattered by up to half a unit on each axis, so chips sent to one spot form a
    /// loose pile.
    /// </summary>
    public void moveToDes(Vector3 posDes) {
        Vector3 posDelta = getPosDelta(posDes);

        StartCoroutine(onMove(posDelta));
    }

    public void moveToDesWithSpeed(Vector3 posDes, float speed) {
        Vector3 posDelta = getPosDelta(posDes);

        move_speed = speed;

        StartCoroutine(onMove(posDelta));
    }

    public void moveToDesWithSpeedParapol(Vector3 posDes, float speed)
    {
        // A spread of 10 gives a scatter of up to one unit on each axis.
        Vector3 posDelta = getPosDelta(posDes, 10);

        move_speed = speed;
        StartCoroutine(onMoveParapol(posDelta));
    }

    public void moveToDesNotDelta(Vector3 posDes)
    {
        StartCoroutine(onMove(posDes));
    }

    public void moveToDesNotDelta(Vector3 posDes, float speedChip)
    {
        move_speed = speedChip;

        StartCoroutine(onMove(posDes));
    }

    /// <summary>
    /// Flies in three legs toward points 60% and 85% of the way to the target, then onto the
    /// target. The third argument to ShanUtils.Parabola drops from 1.5 to 0.7 to 0.15 across the
    /// legs.
    /// </summary>
    IEnumerator onMoveParapol(Vector3 posDes)
    {
        if (MoveChipDone != null)
        {
            MoveChipDone(this, new System.EventArgs());
        }
        isMove = true;

        float time = 0f;

        Vector3 posStartChip = transform.position;
        Vector3 posNear = Vector3.Lerp(posStartChip, posDes, 0.6f);

        while (time <= 1)
        {
            // Time grows at move_speed per second, so a leg lasts about 1/move_speed seconds. With
            // speed 3 the legs run at 3, 2.5 and 2.2.
            time += Time.deltaTime * move_speed;

            Vector2 nextPosition = ShanUtils.Parabola(posStartChip, posNear, 1.5f, time);
            // The Vector2 result sets the chip's z to 0.
            transform.position = nextPosition;

            // The first two legs end early if the chip lands exactly on the waypoint; the last leg
            // always runs until time passes 1.
            if (posNear == transform.position)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        posNear = Vector3.Lerp(posStartChip, posDes, 0.85f);
        posStartChip = transform.position;
        time = 0;
        move_speed -= 0.5f;

        while (time <= 1)
        {
            time += Time.deltaTime * move_speed;

            Vector2 nextPosition = ShanUtils.Parabola(posStartChip, posNear, 0.7f, time);
            transform.position = nextPosition;

            if (posNear == transform.position)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        time = 0;
        move_speed -= 0.3f;
        posStartChip = transform.position;
        while (time <= 1)
        {
            time += Time.deltaTime * move_speed;

            Vector2 nextPosition = ShanUtils.Parabola(posStartChip, posDes, 0.15f, time);
            transform.position = nextPosition;

            if (posDes == transform.position)
            {
                isMove = false;
            }
            yield return new WaitForEndOfFrame();
        }

        if (MoveChipDone != null)
        {
            MoveChipDone(this, new System.EventArgs());
        }
    }

    /// <summary>
    /// The loop lasts about one second of frame time. Each frame moves the chip up to move_speed
    /// times the curve value, a distance per frame not scaled by deltaTime. A chip that does not
    /// arrive within that second stops short with isMove still true.
    /// </summary>
    IEnumerator onMove(Vector3 posDes) {
        if (MoveChipDone != null)
        {
            MoveChipDone(this, new System.EventArgs());
        }
        isMove = true;

        float time = 0f;

        while (time<=1)
        {
            float scale = scaleCurve.Evaluate(time);
            time += Time.deltaTime;
            Vector3 nextPosition = Vector3.MoveTowards(transform.position, posDes, move_speed*scale);
            transform.position = nextPosition;

            if (posDes == transform.position) {
                isMove = false;
            }
            yield return new WaitForEndOfFrame();
        }
        if (MoveChipDone != null)
        {
            MoveChipDone(this, new System.EventArgs());
        }
    }

    public void moveToDesRaiseNotDelta(Vector3 posDes)
    {
        StartCoroutine(onMoveRaise(posDes));
    }

    /// <summary>
    /// Same motion as onMove, but it raises no MoveChipDone events.
    /// </summary>
    IEnumerator onMoveRaise(Vector3 posDes)
    {
        isMove = true;
        float time = 0f;

        while (time <= 1)
        {
            float scale = scaleCurve.Evaluate(time);
            time += Time.deltaTime;
            Vector3 nextPosition = Vector3.MoveTowards(transform.position, posDes, move_speed * scale);
            transform.position = nextPosition;

            if (posDes == transform.position)
            {
                isMove = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    #endregion


    Vector3 getPosDelta(Vector3 posIn) {
        // The integer Random.Range excludes its maximum, so offsets run from -0.5 to 0.4 in
        // tenths.
        int delta = Random.Range(-5, 5);
        float deltaX = delta / 10f;

        delta = Random.Range(-5, 5);
        float deltaY = delta / 10f;

        // The two-argument constructor drops the input's z, placing the chip at z 0.
        Vector3 posOut = new Vector3(posIn.x + deltaX, posIn.y + deltaY);

        return posOut;
    }

    public Vector3 getPosDelta(Vector3 posIn, float delta)
    {
        // The float Random.Range includes both ends, so offsets are plus or minus delta/10.
        float random = Random.Range(-1*delta, delta);
        float deltaX = random / 10f;
        random = Random.Range(-1 * delta, delta);
        float deltaY = random / 10f;

        Vector3 posOut = new Vector3(posIn.x + deltaX, posIn.y + deltaY);

        return posOut;
    }
}
