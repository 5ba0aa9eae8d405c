/*
 * Gives a lobby game tile its pictures: the game id's place in gameIds picks the background and
 * the game-name sprite from the two lists at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameItemController : MonoBehaviour
{
    public List<string> gameIds = new List<string> { "shankoemee", "hilo", "baucua", "bugyi" };
    public List<Sprite> backgroundSprites;
    public List<Sprite> gameNameSprites;

    public void SetGameItem(string gameName, Image imageBackground, Image imageGameName)
    {
        int idx = gameIds.IndexOf(gameName);
        if (idx < 0)
        {
            return;
        }
        if (idx < backgroundSprites.Count)
        {
            imageBackground.sprite = backgroundSprites[idx];
        }
        if (idx < gameNameSprites.Count)
        {
            imageGameName.sprite = gameNameSprites[idx];
        }
    }
}
