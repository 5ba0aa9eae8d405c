/*
 * Shows a bet amount on a text label over a background image, and hides both when no amount is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetViewMoneyController : MonoBehaviour {
    public Text tx_viewMoney;
    public Image img_bgView;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void showMoney(long moneyBet)
    {
        tx_viewMoney.enabled = true;
        img_bgView.enabled = true;

        // "n0" adds the culture's group separators with no decimals, e.g. 1234567 becomes
        // "1,234,567" under an English culture.
        string s_money = string.Format("{0:n0}", moneyBet);
        tx_viewMoney.text = s_money;
    }

    public void hideMoney()
    {
        // The label is reset to "0" while hidden, so showing it again always needs a new showMoney
        // call.
        tx_viewMoney.text = "0";
        tx_viewMoney.enabled = false;
        img_bgView.enabled = false;
    }
}
