/*
 * Plays the game's sounds through two routes: short effects go as one-shots through
 * AudioAllManager, and three AudioSources loop background music, the countdown and card dealing.
 * AudioAllManager.IsAudioOn is the shared on/off switch. It is read at Start, flipped by the
 * toggle and checked before any loop starts.
 */
using UnityEngine;

// sound

public class BugyiSoundManager : MonoBehaviour
{
    public static BugyiSoundManager Instance;
    public AudioClip sound10Point;
    public AudioClip soundBugyiPoint;
    public AudioClip soundCompareCard;
    public AudioClip soundYouWin;
    public AudioClip soundStartGame;
    public AudioClip soundChipDeck;
    public AudioClip soundChipPayBack;
    public AudioSource sourceCountDown;
    public AudioSource sourceDistribuCard;
    public AudioSource sourceBackground;

    void Awake()
    {
        Instance = this; 
    }

    // Use this for initialization
    void Start()
    {
        // With audio off, all three looping sources are stopped at startup so none carries on from
        // the scene setup.
        if (AudioAllManager.Instance.IsAudioOn)
        {
            sourceBackground.loop = true;
            sourceBackground.Play();
        }
        else
        { 
            sourceBackground.Stop();
            sourceCountDown.Stop();
            sourceDistribuCard.Stop();
        }
       
    }
       
    // Update is called once per frame
    void Update()
    {

    }

    /*
     * Set on off sound
     */
    public void onChangeOnOffSoundNew()
    { 
        // Flips the global flag first and then applies it, so background music follows the new
        // state at once and the other loops stop when muted.
        if(!AudioAllManager.Instance.IsAudioOn)
        {
            AudioAllManager.Instance.IsAudioOn = true;
        }
        else
        {
            AudioAllManager.Instance.IsAudioOn = false;
        }
        if (AudioAllManager.Instance.IsAudioOn)
        {
            sourceBackground.loop = true;
            sourceBackground.Play();
        }
        else
        {
            sourceBackground.Stop();
            sourceCountDown.Stop();
            sourceDistribuCard.Stop();
        }
    }
    

    public void onPlay10Point()
    {
        AudioAllManager.Instance.playSoundOneShot(sound10Point); 
    }

    public void onPlayBugyiPoint()
    {
        AudioAllManager.Instance.playSoundOneShot(soundBugyiPoint);
    }

    public void onPlayerCompareCard()
    {
        AudioAllManager.Instance.playSoundOneShot(soundCompareCard);
    }

    public void onPlayeyWin()
    { 
        AudioAllManager.Instance.playSoundOneShot(soundYouWin);
    }

    public void onPlayStartGame()
    {
        AudioAllManager.Instance.playSoundOneShot(soundStartGame);
    }

    public void onPlayChipToDeck()
    {
        AudioAllManager.Instance.playSoundOneShot(soundChipDeck);
    }

    public void onPlayChipPayBack()
    {
        AudioAllManager.Instance.playSoundOneShot(soundChipPayBack);
    }

    /// <summary>
    /// Loops start only while audio is on, but stopping never checks the flag, so a stop always
    /// silences the source.
    /// </summary>
    public void onStartCountDownSound()
    {
        if (AudioAllManager.Instance.IsAudioOn)
        {
            sourceCountDown.loop = true;
            sourceCountDown.Play();
        }
    }

    public void onStopCountDownSound()
    {
        sourceCountDown.Stop();
    }

    public void onStartDistribuCard()
    {
        if (AudioAllManager.Instance.IsAudioOn)
        {
            sourceDistribuCard.loop = true;
            sourceDistribuCard.Play();
        }
    }

    public void onStopDistribuCard()
    {
        sourceDistribuCard.Stop();
    }

}
