/*
 * A player seat at the table. viewInfo shows the SmartFox user's name, money and VIP level: the
 * money is the in-table stake (playerInfo.moneyIngame) when isMoneyInDeck, else the account
 * balance. Money updates count up over 20 frames, the turn countdown empties a ring over the
 * given seconds, and a seat that sits the round out is dimmed.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public Text txtName;
    public Text txtMoney;
    public Image imgVip;
    public List<Sprite> listSpriteVip;
    public GameObject countDownView;
    public Image imgCountDown;
    public GameObject dimView;

    public bool isMoneyInDeck;

    private long currentMoney;
    private IEnumerator countDown;
    private IEnumerator moneyCount;

    public int IndexSeat { get; set; }

    public User PlayerSmartFox { get; set; }

    public void viewInfo()
    {
        User user = PlayerSmartFox;
        if (user == null)
        {
            return;
        }
        string fullName = user.ContainsVariable(ConstantData.USER_VARIABLE_FULLNAME)
            ? user.GetVariable(ConstantData.USER_VARIABLE_FULLNAME).GetStringValue() : user.Name;
        txtName.text = TextUtils.FormatName(fullName, 15);

        if (isMoneyInDeck && user.ContainsVariable("playerInfo"))
        {
            ISFSObject info = (ISFSObject)user.GetVariable("playerInfo").Value;
            currentMoney = info.GetLong("moneyIngame");
        }
        else if (user.ContainsVariable(ConstantData.USER_VARIABLE_MONEY))
        {
            currentMoney = (long)user.GetVariable(ConstantData.USER_VARIABLE_MONEY).GetDoubleValue();
        }
        txtMoney.text = TextUtils.FormatChips(currentMoney);

        if (user.ContainsVariable(ConstantData.USER_VARIABLE_VIP))
        {
            updateVip(user.GetVariable(ConstantData.USER_VARIABLE_VIP).GetIntValue());
        }
    }

    public void updateVip(int levelVip)
    {
        if (levelVip >= 0 && levelVip < listSpriteVip.Count)
        {
            imgVip.sprite = listSpriteVip[levelVip];
        }
    }

    public void updateMoneyWithAnimation(long money)
    {
        if (moneyCount != null)
        {
            StopCoroutine(moneyCount);
        }
        moneyCount = countMoney(currentMoney, money);
        StartCoroutine(moneyCount);
    }

    IEnumerator countMoney(long fromMoney, long toMoney)
    {
        int steps = 20;
        for (int i = 1; i < steps; i++)
        {
            txtMoney.text = TextUtils.FormatChips(fromMoney + (toMoney - fromMoney) * i / steps);
            yield return new WaitForEndOfFrame();
        }
        currentMoney = toMoney;
        txtMoney.text = TextUtils.FormatChips(toMoney);
    }

    public void loadCountDown(float time)
    {
        stopCountDown();
        countDown = runCountDown(time);
        StartCoroutine(countDown);
    }

    IEnumerator runCountDown(float time)
    {
        countDownView.SetActive(true);
        float timeLeft = time;
        while (timeLeft > 0)
        {
            imgCountDown.fillAmount = timeLeft / time;
            yield return null;
            timeLeft -= Time.deltaTime;
        }
        imgCountDown.fillAmount = 0;
        countDownView.SetActive(false);
        countDown = null;
    }

    public void stopCountDown()
    {
        if (countDown != null)
        {
            StopCoroutine(countDown);
            countDown = null;
        }
        countDownView.SetActive(false);
    }

    public void onDimPlayer()
    {
        dimView.SetActive(true);
    }

    public void onUnDimPlayer()
    {
        dimView.SetActive(false);
    }
}
