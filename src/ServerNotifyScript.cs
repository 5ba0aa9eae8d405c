/*
 * Scrolls in-game announcements across a bar. A notify event starts one run if the bar is hidden.
 * The run shows each queued message in turn by sliding the content panel left past the bar. It
 * removes each message after showing it and hides the bar once the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ServerNotifyScript : MonoBehaviour
{

    public GameObject notifyBar;
    public GameObject contentPanel;
    public Text textNotity;
    public float timeTakenDuringLerp = 1f;
    public float distanceToMove = 10f;

    private Vector3 _endPosition;
    private float _timeStartedLerping;

    private Vector3 originalContentPos;

    void Start()
    {
        originalContentPos = this.contentPanel.transform.localPosition;
        notifyBar.SetActive(false);
    }

    private void OnEnable()
    {
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_INGAME_NOTIFY, new GUIListenerDelegate<object>(OnNotify));
    }

    private void OnDisable()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_INGAME_NOTIFY, new GUIListenerDelegate<object>(OnNotify));
    }

    private void OnNotify(string guiEventType, object value)
    {
        // The activeSelf check stops a second run from starting while one is already running.
        if (guiEventType.Equals(GUIEvent.GUI_INGAME_NOTIFY) && !notifyBar.activeSelf)
        {
            StartCoroutine(StartShowNotify(LobbyManager.Instance.NotifyInGame));
        }
    }

    /// <summary>
    /// The list passed in is emptied in place, so messages added to it during a run are shown in
    /// that same run.
    /// </summary>
    IEnumerator StartShowNotify(List<string> contents)
    {
        notifyBar.SetActive(true);
        notifyBar.transform.SetAsLastSibling();
        yield return new WaitForSecondsRealtime(0.5f);
        while (contents.Count > 0)
        {
            yield return StartCoroutine(MoveLeftToRightContent(contents[0]));
            contents.RemoveAt(0);
            yield return new WaitForSecondsRealtime(0.5f);
        }
        notifyBar.SetActive(false);
    }

    /// <summary>
    /// Shows one message a given number of times, with half-second pauses before and after.
    /// </summary>
    IEnumerator StartShowNotify(string content, int repeat)
    {
        if (!notifyBar.activeSelf)
        {
            notifyBar.SetActive(true);
        }
        yield return new WaitForSecondsRealtime(0.5f);
        for (int i = 0; i < repeat; i++)
        {
            yield return StartCoroutine(MoveLeftToRightContent(content));
        }
        yield return new WaitForSecondsRealtime(0.5f);
        notifyBar.SetActive(false);
    }

    IEnumerator MoveLeftToRightContent(string content)
    {
        textNotity.text = content;
        
        // The travel distance is the text width plus a 40-unit margin plus the bar width, so the
        // text starts from its original place and leaves the bar fully.
        float contentWidth = textNotity.preferredWidth + 40;
        float panelWidth = notifyBar.GetComponent<RectTransform>().rect.width;
        float distance = contentWidth + panelWidth;

        Vector3 pos = originalContentPos;

        _timeStartedLerping = Time.unscaledTime;
        _endPosition = pos + Vector3.left * distance;

        while (true)
        {
            float timeSinceStarted = Time.unscaledTime - _timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // The loop stops only once x is within one unit of the end and at least
            // timeTakenDuringLerp has passed.
            if (contentPanel.transform.localPosition.x - 1 < _endPosition.x && percentageComplete >= 1f)
                break;
            // The factor is scaled by 0.1, so the full travel takes ten times timeTakenDuringLerp.
            // With the default of 1, that is 10 seconds. Assigning a Vector2 sets z to 0.
            this.contentPanel.transform.localPosition = Vector2.Lerp(originalContentPos, _endPosition, percentageComplete * 0.1f);

            yield return null;
        }
    }
}
