/*
 * The money a player wins, loses or gets back at the end of a Shan round, shown over the seat:
 * "+" and colorAdd for a win, "-" and colorSub for a loss, "+" and colorReturn for a returned bet.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyResultController : MonoBehaviour
{
    public Text txtMoney;
    public Color colorAdd = new Color(1f, 0.85f, 0f);
    public Color colorSub = new Color(0.9f, 0.1f, 0.1f);
    public Color colorReturn = Color.white;

    public void onSetMoneyView(long money, bool isAdd, bool isReturn)
    {
        txtMoney.text = (isAdd ? "+" : "-") + TextUtils.FormatChips(money);
        txtMoney.color = isReturn ? colorReturn : (isAdd ? colorAdd : colorSub);
    }
}
