/*
 * Keeps the shared SmartFox connection alive in scenes after login. On start it takes the client
 * published by the login flow, or returns to the login scene if none exists, then sends a
 * PingPongRequest every timePing seconds.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PingKeepConnect: MonoBehaviour
{
    private SmartFox sfs;
    /// <summary>
    /// Seconds to wait between pings.
    /// </summary>
    public float timePing = 5.0f;

    void Start()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            sfs = SmartFoxConnection.Connection;
        }
        else
        {
            SceneManager.LoadScene("login");
            return;
        }
        StartCoroutine(PingServer());
    }

    void Update()
    {

    }

    IEnumerator PingServer()
    {
        while (true)
        {
            if (sfs != null)
            {
                sfs.Send(new PingPongRequest());
                yield return new WaitForSeconds(timePing);
            }
        }
    }
}
