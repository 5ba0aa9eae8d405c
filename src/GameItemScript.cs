/*
 * One tile of the lobby's game list: its background and game-name images, and a highlight mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameItemScript : MonoBehaviour
{
    public Image imageBackground;
    public Image imageGameName;
    public GameObject highlight;

    public void SetHasHighligh(bool hasHighlight)
    {
        highlight.SetActive(hasHighlight);
    }
}
