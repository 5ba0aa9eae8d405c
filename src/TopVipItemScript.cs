/*
 * Builds a leaderboard rank label from a zero-based index, using a TextMeshPro size tag to raise
 * the number's font size by 10.
 */
using UnityEngine;

public class TopVipItemScript : MonoBehaviour {

    public TMPro.TextMeshProUGUI textTop;
    public UnityEngine.UI.Text textName;
    public UnityEngine.UI.Text textMoney;
    public GameObject panelAvatar;

    public void SetTopText(int index) {

        string sizeTxt = "<size=+10>{0}</size>";

        // Ranks past third get a white-to-gray gradient and no suffix, so index 3 shows 4. A
        // negative index matches no branch and leaves the text unchanged.
        if (index > 2) {
            textTop.colorGradient = new TMPro.VertexGradient(Color.white, Color.white, Color.gray, Color.gray);
            textTop.text = string.Format(sizeTxt, index + 1);

        }
        else if (index == 0)
        {
            // For example, index 0 shows 1 followed by st.
            textTop.text =  string.Format(sizeTxt, index + 1) + "st";
        }
        else if (index == 1)
        {
            textTop.text = string.Format(sizeTxt, index + 1) + "nd";
        }
        else if (index == 2)
        {
            textTop.text = string.Format(sizeTxt, index + 1) + "rd";
        }

    }
}
