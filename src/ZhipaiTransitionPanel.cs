/*
 * Base for a panel that slides between a hidden position (by default 750 units above centre) and a
 * shown position. Subclasses supply the panel through GetPanel and may override positions, speed
 * and the show, hide and update hooks. TogglePanel is the entry point. It is blocked for 0.5
 * seconds after each call through isCanToggle, flips IsShowing and starts one movement coroutine.
 * It also reports the new state to panelShowingcallback.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class ZhipaiTransitionPanel : MonoBehaviour
{
    #region Change Position
    private static readonly float TRANSITION_SPEED = 1.5f;

    protected abstract GameObject GetPanel();

    private IEnumerator animationMovePanel;
    public Action<bool> panelShowingcallback;
    private bool isCanToggle = true;

    protected virtual void OnStart()
    {

    }

    protected virtual void OnUpdate()
    {


    }

    protected virtual void OnShow()
    {

    }

    protected virtual void OnHide()
    {

    }

    protected virtual string GetTitle()
    {
        return string.Empty;
    }

    protected virtual float GetSpeed()
    {
        return TRANSITION_SPEED;
    }
    private bool IsShowing
    {
        get; set;
    }

    private void Start()
    {
        // The panel always starts at the hidden position before the subclass's OnStart runs.
        GetPanel().transform.localPosition = GetOriginalPos();
        OnStart();
    }

    private void Update()
    {
        OnUpdate();
    }

    protected virtual Vector3 GetOriginalPos()
    {
        return new Vector3(0f, 750f, 0f);
    }

    protected virtual Vector3 GetDesPos()
    {
        return Vector3.zero;
    }

    private IEnumerator AnimationMovePanel(Vector3 posDes)
    {
        float time = 0;
        while (time <= 1f)
        {
            time += Time.deltaTime;
            // The lerp starts from the current position, so each frame covers a fraction of the
            // remaining distance. At speed 1.5 the factor reaches 1 once time is about 0.67
            // seconds, which pins the panel on the target. The loop itself runs for about one
            // second.
            Vector3 pos = Vector3.Lerp(GetPanel().transform.localPosition, posDes, GetSpeed() * time);
            GetPanel().transform.localPosition = pos;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Uses the same easing as the panel move, but for any object and with a speed the caller
    /// gives.
    /// </summary>
    protected IEnumerator AnimationMove(GameObject obj, Vector3 posDes, float speed)
    {
        float time = 0;
        while (time <= 1f)
        {
            time += Time.deltaTime;
            Vector3 pos = Vector3.Lerp(obj.transform.localPosition, posDes, speed * time);
            obj.transform.localPosition = pos;
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnShowPanel()
    {
        GetPanel().transform.SetAsLastSibling();

        // Stopping the running move keeps a show and a hide from pulling the panel in opposite
        // directions.
        if (animationMovePanel != null)
            StopCoroutine(animationMovePanel);
        animationMovePanel = AnimationMovePanel(GetDesPos());
        StartCoroutine(animationMovePanel);
        IsShowing = true;

        OnShow();
        if (panelShowingcallback != null)
            panelShowingcallback(IsShowing);

    }

    private void OnHidePanel()
    {
        if (animationMovePanel != null)
            StopCoroutine(animationMovePanel);
        IsShowing = false;
        animationMovePanel = AnimationMovePanel(GetOriginalPos());
        StartCoroutine(animationMovePanel);

        OnHide();

        if (panelShowingcallback != null)
            panelShowingcallback(IsShowing);
    }

    private IEnumerator WaitToReToogle()
    {
        if (!IsShowing)
        {
            OnShowPanel();
        }
        else
        {
            OnHidePanel();
        }

        // Toggling opens again after a fixed half second, whatever the movement speed is.
        yield return new WaitForSeconds(0.5f);
        isCanToggle = true;
    }

    public void TogglePanel()
    {
        if (isCanToggle)
        {
            isCanToggle = false;
            StartCoroutine(WaitToReToogle());
        }
    }

    public void SetPanelShowingCallback(Action<bool> callback)
    {
        panelShowingcallback = callback;
    }
    #endregion
}
