/*
 * Spawns short-lived effect objects from prefabs, placing and scaling the win and Bugyi effects at
 * a given position. Each one is destroyed after its configured delay, except the waiting effect,
 * which stays until it is stopped or replaced. Other code reaches the component through the static
 * Instance set in Awake.
 */
using UnityEngine;

public class BugyiAnimationManager : MonoBehaviour {
    public static BugyiAnimationManager Instance;
    public GameObject winPrefabs;
    public GameObject bugyiPrefab;
    public GameObject waitingPrefabs;
    private GameObject waitingInstance;
    public GameObject startGamePrefab;
    public GameObject compareCardPrefab;
    public float timeWinShow=2;
    public float timeBugyiShow=2;
    public float timeStartGame=2;
    public float timeCompareCard=2;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Lifts the effect 1.5 units above posShow; for the local player it is drawn at 1.3 times size
    /// on x and y, with z left at 1.
    /// </summary>
    public void onShowWin(Vector3 posShow, bool isMe) {
        GameObject winInstance = GameObject.Instantiate(winPrefabs);
        posShow.y += 1.5f;
        winInstance.transform.position = posShow;
        Vector3 scale = new Vector3(1,1,1);
        if (isMe) {
            scale = new Vector3(1.3f, 1.3f, 1);
        }
        winInstance.transform.localScale = scale;
        GameObject.Destroy(winInstance, timeWinShow);
    }

    /// <summary>
    /// Unlike onShowWin, the local player's copy is moved down one unit rather than up, as well as
    /// being enlarged to 1.3.
    /// </summary>
    public void onShowBugyi(Vector3 posShow, bool isMe) {
        GameObject bugyiInstance = GameObject.Instantiate(bugyiPrefab);
        
        Vector3 scale = new Vector3(1, 1, 1);
        if (isMe)
        {
            scale = new Vector3(1.3f, 1.3f, 1);
            posShow.y -= 1.0f;
        }
        bugyiInstance.transform.localScale = scale;

        bugyiInstance.transform.position = posShow;
        GameObject.Destroy(bugyiInstance, timeBugyiShow);
    }

    public void onShowStartGame() {
        GameObject startGameInstance = GameObject.Instantiate(startGamePrefab);
        GameObject.Destroy(startGameInstance, timeStartGame);
    }

    /// <summary>
    /// Also triggers the compare-card sound on BugyiSoundManager right after spawning.
    /// </summary>
    public void onShowCompareCard() {
        GameObject instance = GameObject.Instantiate(compareCardPrefab);
        GameObject.Destroy(instance, timeCompareCard);
        BugyiSoundManager.Instance.onPlayerCompareCard();
    }

    /// <summary>
    /// Destroying the previous instance first keeps at most one waiting effect tracked by
    /// waitingInstance.
    /// </summary>
    public void startAniWaiting() {
        if (waitingInstance != null) {
            GameObject.Destroy(waitingInstance);
        }
        waitingInstance = GameObject.Instantiate(waitingPrefabs);
        
    }

    public void stopAniWaiting() {
        // Clearing the field makes repeated stop calls do nothing.
        if (waitingInstance != null) {
            GameObject.Destroy(waitingInstance);
            waitingInstance = null;
        }
    }


}
