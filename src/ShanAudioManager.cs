/*
 * Dealing sounds of the Shan table: a looping sound while a round of cards is dealt and a single
 * sound for one more card, both only while the shared sound switch is on.
 */
using UnityEngine;

public class ShanAudioManager : MonoBehaviour
{
    public static ShanAudioManager Instance;

    public AudioSource sourceDistribuCard;
    public AudioClip soundDistributeCard;

    void Awake()
    {
        Instance = this;
    }

    public void startSoundActionDisCards()
    {
        if (AudioAllManager.Instance.IsAudioOn)
        {
            sourceDistribuCard.clip = soundDistributeCard;
            sourceDistribuCard.loop = true;
            sourceDistribuCard.Play();
        }
    }

    public void stopSoundAction()
    {
        sourceDistribuCard.Stop();
    }

    public void startSoundActionDisCardsOneShot()
    {
        AudioAllManager.Instance.playSoundOneShot(soundDistributeCard);
    }
}
