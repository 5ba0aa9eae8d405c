using UnityEngine;

public class BugyiButtonController : MonoBehaviour {
    public static BugyiButtonController Instance;
    public SlidingNumber viewMoneyBank;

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

    public void onViewMoneyBank(long moneyBank) {
        viewMoneyBank.SetNumber(moneyBank);
    }


}
