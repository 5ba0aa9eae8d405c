/*
 * In Awake, takes the shared SmartFox connection and greets the user by name; if the connection is
 * not initialized, it loads "LoginScene" instead.
 */
using System.Dynamic;
using UnityEngine;
using UnityEngine.UI;


using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using UnityEngine.SceneManagement;

public class LobbyHilloController : MonoBehaviour
{
    public UnityEngine.UI.Text textUserInfo;
    private SmartFox sfs;

    public GameObject roomItemListPrefab;
    public Transform roomListContent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Awake()
    {
        if(SmartFoxConnection.IsInitialized)
        {
            sfs = SmartFoxConnection.Connection;       
        }
        else
        {
            SceneManager.LoadScene("LoginScene");
            // Returning here avoids reading sfs.MySelf while sfs is still unset.
            return;
        }


        textUserInfo.text = "Hello UserId: " + sfs.MySelf.Name;
    }
}
