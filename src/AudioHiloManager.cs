/*
 * Plays the game's background loop, action effects and countdown ticks on three separate
 * AudioSources, with one sound on/off flag gating every start call. Start loads the flag from
 * player preferences, and both toggle methods can change it later. Each change is copied into
 * AudioAllManager.Instance.IsAudioOn so other audio code follows the same state. Turning sound off
 * stops all three sources, but only the background source has its loop cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioHiloManager : MonoBehaviour {
    public AudioSource source_ground;
    public AudioSource source_action;
    public AudioSource source_clock;

    public AudioClip soundBumps;
    public AudioClip soundStartGame;
    public AudioClip soundShowEnd;
    public AudioClip soundYouWin;
    public AudioClip soundYouLose;
    public AudioClip soundBetChip;
    public AudioClip soundChipWin;



    public AudioClip clipTick;
    bool isPlayTick = false;

    public AudioClip clipHurry;
    bool isPlayHurry = false;

    /// <summary>
    /// Every start method checks this flag before playing, while the stop methods ignore it, so
    /// stopping always works even when sound is off.
    /// </summary>
    bool isAudioOn = true;
    // Use this for initialization
    void Start () {
		// Sound counts as on only when the stored value equals ConstantData.SWITCH_ON; any other
		// value turns it off.
		if (PlayerPrefs.GetInt("SELRILIA.Music") == ConstantData.SWITCH_ON)
        {
            isAudioOn = true;
        } else
        {
            isAudioOn = false;
        }

        // When sound is on, nothing is started here, so the background source plays only if it is
        // set up to play on its own.
        if (!isAudioOn)
        {
            source_ground.loop = false;
            source_ground.Stop();
        }

        AudioAllManager.Instance.IsAudioOn = isAudioOn;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Flips the current state. Turning sound on restarts only the background loop, not the action
    /// or clock sounds.
    /// </summary>
    public void onChangeOnOffSound()
    {
        if (!isAudioOn)
        {
            source_ground.loop = true;
            source_ground.Play();
            isAudioOn = true;
        } else
        {
            source_ground.loop = false;
            source_ground.Stop();

            source_action.Stop();
            source_clock.Stop();
            isAudioOn = false;
        }
        AudioAllManager.Instance.IsAudioOn = isAudioOn;
    }

    /// <summary>
    /// Forces the given state rather than flipping it. Calling it with true while music already
    /// plays restarts the background clip from its beginning.
    /// </summary>
    public void onChangeOnOffSound(bool isOn)
    {
        isAudioOn = isOn;

        if (isAudioOn)
        {
            source_ground.loop = true;
            source_ground.Play();

        }
        else
        {
            source_ground.loop = false;
            source_ground.Stop();

            source_action.Stop();
            source_clock.Stop();
        }
        AudioAllManager.Instance.IsAudioOn = isAudioOn;
    }

    public void startSoundBump()
    {
        // Bumps loop on the action source until stopSoundBump clears the loop and stops it.
        if (isAudioOn) {
            source_action.clip = soundBumps;
            source_action.loop = true;
            source_action.Play();
        }
    }

    /// <summary>
    /// Stopping the action source also cuts any one-shot effects still playing on it.
    /// </summary>
    public void stopSoundBump()
    {
        source_action.loop = false;
        source_action.Stop();
    }

    public void startSoundStartGame()
    {
        if (isAudioOn) {
            source_action.clip = soundStartGame;
            // PlayOneShot layers the clip over whatever the source is already playing. The clip
            // assignment above also sets what a later plain Play() would use.
            source_action.PlayOneShot(source_action.clip);
        }
    }

    public void startSoundShowEnd()
    {
        if (isAudioOn)
        {
            source_action.clip = soundShowEnd;
            source_action.PlayOneShot(source_action.clip);
        }
    }

    public void startSoundYouWin()
    {
        if (isAudioOn)
        {
            source_action.clip = soundYouWin;
            source_action.PlayOneShot(source_action.clip);

            // Queues the chip-win sound 1.5 seconds after the win sound starts.
            StartCoroutine(waitTimeStartSound(1.5f, soundChipWin));
        }
    }

    public void startSoundBetChip()
    {
        if (isAudioOn)
        {
            source_action.clip = soundBetChip;
            source_action.PlayOneShot(source_action.clip);
        }
    }

    public void startSoundYouLose()
    {
        if (isAudioOn)
        {
            source_action.clip = soundYouLose;
            source_action.PlayOneShot(source_action.clip);
        }
    }

    /// <summary>
    /// Tick and hurry share source_clock, so starting one replaces the other; both loop until
    /// stopSoundClock.
    /// </summary>
    public void playSoundClockTick() {
        if (isAudioOn) {
            source_clock.clip = clipTick;
            source_clock.loop = true;
            source_clock.Play();
        }
    }

    public void playSoundClockHurry() {
        if (isAudioOn) {
            source_clock.clip = clipHurry;
            source_clock.loop = true;
            source_clock.Play();
        }
    }

    public void stopSoundClock() {
        source_clock.Stop();
    }

    IEnumerator waitTimeStartSound(float time, AudioClip sound)
    {
        yield return new WaitForSeconds(time);
        // Checked again after the wait, so turning sound off during the delay suppresses the
        // queued clip.
        if (isAudioOn) {
            source_action.clip = sound;
            source_action.PlayOneShot(source_action.clip);
        }

    }
}
