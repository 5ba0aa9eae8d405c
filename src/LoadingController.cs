/*
 * The loading panel: ShowLoading shows or hides it. While it is shown a countdown runs; if the
 * panel is still up after loadingTimeout seconds it hides itself and runs the timeout callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingController : MonoBehaviour
{
    public float loadingTimeout = 30f;

    private Action onLoadingTimeout;

    public void SetOnLoadingTimeout(Action callback)
    {
        onLoadingTimeout = callback;
    }

    public void ShowLoading(bool isShow)
    {
        StopAllCoroutines();
        gameObject.SetActive(isShow);
        if (isShow)
        {
            StartCoroutine(CountDownTimeout());
        }
    }

    IEnumerator CountDownTimeout()
    {
        yield return new WaitForSeconds(loadingTimeout);
        gameObject.SetActive(false);
        if (onLoadingTimeout != null)
        {
            onLoadingTimeout();
        }
    }
}
