/*
 * Shows the user's chip balance and follows money-update GUI events. The first event writes the
 * amount at once. Each later event counts the text from the stored balance to the new one over 20
 * frames.
 */
using TMPro;
using System.Collections;
using UnityEngine;

public class MoneyBarScript : MonoBehaviour
{
    public TextMeshProUGUI textCurrentChip;
    private double currentChip = 0;
    private bool isFirstShow = true;

    private void OnEnable()
    {
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY, new GUIListenerDelegate<object>(OnUpdateMoney));
    }

    private void OnDisable()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY, new GUIListenerDelegate<object>(OnUpdateMoney));
    }

    private void OnUpdateMoney(string guiEventType, object value)
    {
        // The payload must be a boxed double, or the cast throws.
        double money = (double)value;
        if (!isFirstShow)
        {
            UpdateChip(money);
        }
        else
        {
            isFirstShow = false;
            SetCurrentChip(money);
        }
    }

    private IEnumerator UpdateTextChip(double lastChip, double targetChip, TextMeshProUGUI textChip)
    {
        int countChange = 20;
        // The step is truncated to an integer. Going from 100 to 150 gives a step of 2, so the
        // text reaches 140 by frame 20 and then jumps to 150. A change smaller than 20 gives a
        // step of 0, and the shown value stays still until the jump.
        int tmpChip = (int)((targetChip - lastChip) / countChange);

        double tmpCurChip = lastChip;

        while(countChange > 0)
        {
            tmpCurChip += tmpChip;
            textChip.text = TextUtils.FormatChips(tmpCurChip);

            countChange--;
            yield return new WaitForEndOfFrame();
        }
        textChip.text = TextUtils.FormatChips(targetChip);
        // currentChip changes only when the count finishes, so an update that arrives mid-count
        // starts from the older balance.
        this.currentChip = targetChip;
    }

    public void UpdateChip(double lastChip, double targetChip)
    {
        if(textCurrentChip != null)
        {
            StartCoroutine(UpdateTextChip(lastChip, targetChip, textCurrentChip));
        }
    }

    public void UpdateChip(double targetChip)
    {
        UpdateChip(this.currentChip, targetChip);
    }

    public void SetCurrentChip(double chip)
    {
        textCurrentChip.text = TextUtils.FormatChips(chip);
        this.currentChip = chip;
    }
}
