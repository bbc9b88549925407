using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belderix
{
    /// <summary>
    /// Plays the game's music and sound effects. Each SoundType is mapped to a clip in the
    /// inspector; music loops on its own source, effects play one-shot on the other. The sound and
    /// music switches of GameData are respected.
    /// </summary>
    public class SoundController : MonoBehaviour
    {
        private static SoundController _instance;

        [SerializeField]
        private AudioSource musicSource;
        [SerializeField]
        private AudioSource soundSource;
        [SerializeField]
        private List<Sound> sounds;

        private SoundType currentMusic;

        public enum SoundType
        {
            GamePlay,
            MissionSuccess,
            MissionFailed,
            Click,
            PopUp,
            Coins
        }

        [Serializable]
        public class Sound
        {
            public SoundType type;
            public AudioClip clip;
        }

        public static SoundController Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<SoundController>();
                }
                return _instance;
            }
        }

        #region Play

        /// <summary>
        /// Loops the music of this type. The same music already playing is not restarted.
        /// </summary>
        public void PlayMusic(SoundType type)
        {
            if (currentMusic == type && musicSource.isPlaying)
            {
                return;
            }
            currentMusic = type;
            musicSource.clip = GetClip(type);
            musicSource.loop = true;
            musicSource.mute = !Generic.Instance.gameData.IsMusicOn;
            musicSource.Play();
        }

        /// <summary>
        /// Plays the effect of this type once, unless sounds are switched off.
        /// </summary>
        public void PlaySound(SoundType type)
        {
            if (Generic.Instance.gameData.IsSoundOn)
            {
                soundSource.PlayOneShot(GetClip(type));
            }
        }

        private AudioClip GetClip(SoundType type)
        {
            foreach (Sound sound in sounds)
            {
                if (sound.type == type)
                {
                    return sound.clip;
                }
            }
            return null;
        }
        #endregion
    }
}
