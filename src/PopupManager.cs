/*
 * Passes the popup Animator's integer parameter "State" on to listeners. OnShow sets it to 1 and
 * OnHide sets it to 2. Animation events call the four relay methods, and each one invokes a
 * UnityEvent with a phase code and the current State value.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PopopAnimController : MonoBehaviour
{
    public enum AnimState
    {
        Start = 0,
        End = 1,
    }

    public UnityEventIntInt eventStartAnim;
    public UnityEventIntInt eventEndAnim;

    public void OnShow()
    {
        GetComponent<Animator>().SetInteger("State", 1);
    }

    public void OnHide()
    {
        GetComponent<Animator>().SetInteger("State", 2);
    }

    public void OnStartShowAnim()
    {
        eventStartAnim.Invoke((int)AnimState.Start, GetComponent<Animator>().GetInteger("State"));
    }

    public void OnEndShowAnim()
    {
        eventEndAnim.Invoke((int)AnimState.End, GetComponent<Animator>().GetInteger("State"));
    }

    public void OnEndHideAnim()
    {
        GetComponent<Animator>().SetInteger("State", 0);
        // State is reset to 0 before the invoke, so listeners of a finished hide always receive 0
        // here, paired with AnimState.Start.
        eventEndAnim.Invoke((int)AnimState.Start, GetComponent<Animator>().GetInteger("State"));
    }

    public void OnStartHideAnim()
    {
        eventStartAnim.Invoke((int)AnimState.End, GetComponent<Animator>().GetInteger("State"));
    }
}

public interface IPopupManager
{
    void IPopupManagerOnCloseInvoke();
}
