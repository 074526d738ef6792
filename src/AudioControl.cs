using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound effects, with their switches kept in PlayerPrefs (on for a new save).
/// </summary>
public class AudioControl : MonoBehaviour
{
    public static AudioControl Instance;

    [SerializeField]
    private AudioSource musicAudioSource;
    [SerializeField]
    private AudioSource soundAudioSource;
    /// <summary>
    /// One clip for each EAudioClip, in its order.
    /// </summary>
    [SerializeField]
    private List<AudioClip> audioClipList;

    /// <summary>
    /// Setting it plays or stops the music.
    /// </summary>
    public bool IsMusicOn
    {
        get { return PlayerPrefs.GetInt("IsMusicOn", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("IsMusicOn", value ? 1 : 0);
            if (!value)
            {
                musicAudioSource.Stop();
            }
            else if (!musicAudioSource.isPlaying)
            {
                musicAudioSource.Play();
            }
        }
    }

    public bool IsSoundOn
    {
        get { return PlayerPrefs.GetInt("IsSoundOn", 1) == 1; }
        set { PlayerPrefs.SetInt("IsSoundOn", value ? 1 : 0); }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void PlaySound(EAudioClip clip)
    {
        if (IsSoundOn)
        {
            PlaySoundOnSetting(clip);
        }
    }

    /// <summary>
    /// Plays the clip whatever the sound switch says.
    /// </summary>
    public void PlaySoundOnSetting(EAudioClip clip)
    {
        soundAudioSource.PlayOneShot(audioClipList[(int)clip]);
    }

    public enum EAudioClip
    {
        ButtonClick_SFX,
        NextRound_SFX,
    }
}
