/*
 * Holds one static SmartFox client, role id and user profile shared across the program. Its
 * component disconnects a connected client on quit and, on resume, loads AwakeScene when the
 * client is missing or disconnected.
 */
using UnityEngine;

using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Util;

using UnityEngine.SceneManagement;

using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Core;

public class SmartFoxConnection : MonoBehaviour {

	private static SmartFoxConnection mInstance = null;
	
	// Our SmartFox client instance
	private static SmartFox sfs;
	
	//store user role
	private static int roleId = -1;
	//store user information
	private static UserProfileEntity userProfile;

	// Get the instance of SmartFox object
	public static SmartFox Connection
	{
		get
		{
			// Reading or setting Connection first creates the hosting GameObject, so the quit and
			// pause hooks exist once the client is used.
			if (mInstance == null)
			{
				mInstance = new GameObject("SmartFoxConnection").AddComponent(typeof(SmartFoxConnection)) as SmartFoxConnection;
			}
			
			return sfs;
		}
		
		set
		{
			if (mInstance == null)
			{	
				mInstance = new GameObject("SmartFoxConnection").AddComponent(typeof(SmartFoxConnection)) as SmartFoxConnection;
			}
			sfs = value;
		}
	}
	
	public static bool IsInitialized
	{
		get { return sfs != null; }
	}
	
	public static int RoleId
	{
		get { return roleId; }
		set { roleId = value; }
	}
	
	public static UserProfileEntity UserProfile
	{
		get { return userProfile; }
		set { userProfile = value; }
	}

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	void OnApplicationQuit ()
	{
		if (sfs != null && sfs.IsConnected)
		{
			sfs.Disconnect();
		}
	}

	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			Debug.Log ("on Application run background");
		}
		else {
			Debug.Log ("on Application rerun");
			// Covers both a never-assigned client and one that dropped while paused.
			if (sfs == null || !sfs.IsConnected)
			{
				Debug.Log ("on Application rerun and call sceen Awake");
				SceneManager.LoadScene ("AwakeScene");
			}
		}
	}
}
