/*
 * Keeps one sound player alive across scenes and plays clips from an indexed list through a single
 * AudioSource, skipping playback while sound is turned off in the game settings.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Common;

namespace Assets.Scripts
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundManagerController : MonoBehaviour
    {
        /// <summary>
        /// The first instance to wake sets this, and callers reach the player through it.
        /// </summary>
        public static SoundManagerController instance = null;

        public List<AudioClip> Sounds;

        private AudioSource audio;


        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }

            DontDestroyOnLoad(gameObject);

            audio = GetComponent<AudioSource>();
        }

        public void PlaySound(int soundIndex)
        {
            if (GameManager.instance.Settings.SoundMode == SoundMode.SoundOff)
                return;

            // soundIndex has to fall inside Sounds; an index past the end of the list throws.
            AudioClip sound = Sounds[soundIndex];
            audio.PlayOneShot(sound);
        }
    }
}
