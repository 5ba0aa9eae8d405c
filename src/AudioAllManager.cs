/*
 * Shared sound switch and one-shot player for the tables. The switch is the saved
 * SELRILIA.Music setting (on unless set to 0), so the lobby and every table read the same
 * value; one-shot sounds play only while it is on.
 */
using UnityEngine;

public class AudioAllManager : MonoBehaviour
{
    public static AudioAllManager Instance;

    public AudioSource sourceSound;

    public bool IsAudioOn
    {
        get { return PlayerPrefs.GetInt("SELRILIA.Music", ConstantData.SWITCH_ON) == ConstantData.SWITCH_ON; }
        set { PlayerPrefs.SetInt("SELRILIA.Music", value ? ConstantData.SWITCH_ON : 0); }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void playSoundOneShot(AudioClip clip)
    {
        if (IsAudioOn && clip != null)
        {
            sourceSound.PlayOneShot(clip);
        }
    }
}
