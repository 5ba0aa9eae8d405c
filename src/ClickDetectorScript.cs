/*
 * Receives pointer and drag events on its UI object. On pointer down over an object tagged banner,
 * it asks the nearest IPopupManager to close. All the other handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickDetectorScript : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler,
    IPointerExitHandler, IPointerEnterHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The tag comes from the raycast hit object, which may be a child rather than this
        // component's GameObject.
        var tagName = eventData.pointerCurrentRaycast.gameObject.tag;

        if (tagName == "banner")
        {
            // The hit object's own IPopupManager comes first; otherwise the search goes up through
            // its parents. For example, pressing a child of BannerPannelScript's object reaches
            // that panel and closes it.
            if (eventData.pointerCurrentRaycast.gameObject.GetComponent<IPopupManager>() != null)
            {
                eventData.pointerCurrentRaycast.gameObject.GetComponent<IPopupManager>().IPopupManagerOnCloseInvoke();
            }
            else
            {
                eventData.pointerCurrentRaycast.gameObject.GetComponentInParent<IPopupManager>().IPopupManagerOnCloseInvoke();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
