/*
 * Shows loading progress on a slider and, when the connection fails, a notice popup whose callback
 * reloads AwakeScene. loadingPercent is public. While it is zero or below, Update leaves the
 * slider as it is.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadDataScript : MonoBehaviour {

    public UnityEngine.UI.Slider loadingBar;
    public float loadingPercent;

    public Canvas mainCanvas;
    public GameObject popNoticePrefab;

    void Start () {
        loadingPercent = 0;
    }
    // Update is called once per frame
    void Update () {
       
        if (loadingPercent > 0f) {

            loadingBar.value = loadingPercent;
        }
  
    }

    public void ShowErrorConnectionPopup() {

        GameObject goPop = Instantiate(popNoticePrefab);

        goPop.transform.SetParent(mainCanvas.transform, false);

        PopupErrorScript popErr = goPop.GetComponent<PopupErrorScript>();

        popErr.SetMessage("Can't Connect to the Internet");

        popErr.SetOnCallback(() =>
        {
            SceneManager.LoadScene("AwakeScene");
        });
    }
}
