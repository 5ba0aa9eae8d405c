/*
 * Keeps the seats at the table by SmartFox user id, so that chat lines and emojis can find the seat
 * of their sender. The player manager adds each seat as it is shown and removes it when its user
 * leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatController : MonoBehaviour
{
    public static ChatController Instance;

    private Dictionary<int, GameObject> mapUserOnDeck = new Dictionary<int, GameObject>();

    void Awake()
    {
        Instance = this;
    }

    public void addUserToDeck(int userId, GameObject player)
    {
        mapUserOnDeck[userId] = player;
    }

    public void removeUserOnDeck(int userId)
    {
        mapUserOnDeck.Remove(userId);
    }
}
