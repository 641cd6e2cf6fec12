/*
 * Keeps one music player: the first instance registers itself in the static field, and later ones
 * destroy their object. Awake reads the volume from GameManager's settings, so those settings must
 * exist first. Play and stop do nothing while music is switched off.
 */
using Assets.Scripts;
using Assets.Scripts.Common;
using UnityEngine;

public class MusicManagerController : MonoBehaviour
{
    public static MusicManagerController instance = null;
    private AudioSource _audio;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        _audio = GetComponent<AudioSource>();
        _audio.volume = GameManager.instance.Settings.MusicVolume;
    }

    public void StartPlayMusic()
    {
        if (GameManager.instance.Settings.MusicMode == SoundMode.SoundOff) return;
        _audio.Play();
    }

    public void StopPlayMusic()
    {
        if (GameManager.instance.Settings.MusicMode == SoundMode.SoundOff) return;
        _audio.Stop();
    }

    /// <summary>
    /// Changes only the AudioSource; the stored MusicVolume setting is left as it is.
    /// </summary>
    public void SetVolume(float volume)
    {
        _audio.volume = volume;
    }
}
