using UnityEngine;
using UnityEngine.UI;
public class BtMustyChipController : MonoBehaviour {
    public int indexMusty = 0;
    public long moneyMusty = 100;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
