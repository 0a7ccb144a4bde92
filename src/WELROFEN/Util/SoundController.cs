using System.Collections.Generic;
using UnityEngine;

namespace WELROFEN.Util{
	public enum BGMEnum : int
	{
		MainMenuBGM = 0 ,
		AnimationBGM = 1,
        ResultBGM = 2,
        MariageBGM = 3
	}

	/// <summary>
	/// The values are meant as indices into the sound list, so the order must match it. NoSound
	/// comes after the last real sound.
	/// </summary>
	public enum SEEnum : int
	{
		SoundSE_1 = 0,
		SoundSE_2 = 1,
        SoundSE_3 = 2,
        SoundSE_4 = 3,
        SoundSE_5 = 4,
        SoundSE_6 = 5,
        SoundSE_7 = 6,
        SoundSE_8 = 7,
        SoundSE_9 = 8,
        SoundSE_10 = 9,
        SoundSE_11 = 10,
        SoundSE_12 = 11,
        SoundSE_13 = 12,
        SoundSE_14 = 13,
        SoundSE_15 = 14,
        SoundSE_16 = 15,
        SoundSE_17 = 16,

        NoSound = 17,
	}

    /// <summary>
    /// Plays the app's music and sound effects. The clip lists are indexed by BGMEnum and SEEnum,
    /// so their order must follow the enums. The music plays on one AudioSource on this object;
    /// each sound effect plays on its own child object (AudioSE).
    /// </summary>
    public class SoundController : SingletonMonoBehaviour<SoundController>
    {
        [SerializeField]
        private List<AudioClip> bgmList = new List<AudioClip>();
        [SerializeField]
        private List<AudioClip> seList = new List<AudioClip>();
        [SerializeField]
        private float fadeOutTime = 1.0f;

        public float defaultNormalBGMVolume = 0.5f;
        public float defaultResultBGMVolume = 1.0f;

        private AudioSource bgmSource;
        private float bgmVolume = 1.0f;
        private bool isFadingOut = false;
        private float fadeStartVolume;
        private List<AudioSE> playingSEList = new List<AudioSE>();

        /// <summary>
        /// The music's AudioSource, added to this object the first time it is needed.
        /// </summary>
        private AudioSource BGMSource
        {
            get
            {
                if (bgmSource == null)
                {
                    bgmSource = GetComponent<AudioSource>();
                    if (bgmSource == null)
                    {
                        bgmSource = gameObject.AddComponent<AudioSource>();
                    }
                }
                return bgmSource;
            }
        }

        /// <summary>
        /// Sets the music volume. A fade-out in progress goes on from where it is.
        /// </summary>
        public void SetBGMVolume(float volume)
        {
            bgmVolume = volume;
            if (!isFadingOut)
            {
                BGMSource.volume = volume;
            }
        }

        /// <summary>
        /// Plays the music. With isUnLoaded, music already playing that clip keeps playing instead
        /// of starting over.
        /// </summary>
        public void PlayBGM(BGMEnum bgm, bool isLoop, bool isUnLoaded)
        {
            AudioClip clip = GetClip(bgmList, (int)bgm);
            AudioSource source = BGMSource;

            isFadingOut = false;
            source.volume = bgmVolume;
            source.loop = isLoop;

            if (isUnLoaded && source.isPlaying && source.clip == clip)
            {
                return;
            }

            source.Stop();
            source.clip = clip;
            if (clip != null)
            {
                source.Play();
            }
        }

        /// <summary>
        /// Stops the music: with isFadeOut the volume falls to zero over fadeOutTime first.
        /// </summary>
        public void StopBGM(bool isFadeOut)
        {
            if (isFadeOut && BGMSource.isPlaying && BGMSource.volume > 0f)
            {
                if (!isFadingOut)
                {
                    isFadingOut = true;
                    fadeStartVolume = BGMSource.volume;
                }
                return;
            }

            isFadingOut = false;
            BGMSource.Stop();
        }

        /// <summary>
        /// Plays a sound effect on a new AudioSE and returns it (null for NoSound). With isUnLoaded,
        /// an effect already playing that clip is returned instead of starting another.
        /// </summary>
        public AudioSE PlaySE(SEEnum se, bool isLoop = false, bool isUnLoaded = false)
        {
            if (se == SEEnum.NoSound)
            {
                return null;
            }
            AudioClip clip = GetClip(seList, (int)se);
            if (clip == null)
            {
                return null;
            }

            playingSEList.RemoveAll(x => x == null);
            if (isUnLoaded)
            {
                AudioSE playing = playingSEList.Find(x => x.Clip == clip && x.IsPlaying);
                if (playing != null)
                {
                    return playing;
                }
            }

            GameObject go = new GameObject("SE " + se);
            go.transform.SetParent(transform, false);
            AudioSE audioSE = go.AddComponent<AudioSE>();
            audioSE.Play(clip, isLoop);
            playingSEList.Add(audioSE);
            return audioSE;
        }

        private void Update()
        {
            if (!isFadingOut)
            {
                return;
            }

            AudioSource source = BGMSource;
            // Falls from the volume it had when the fade began to zero in fadeOutTime seconds.
            float step = fadeOutTime > 0f ? fadeStartVolume * Time.deltaTime / fadeOutTime : source.volume;
            source.volume = Mathf.Max(0f, source.volume - step);
            if (source.volume <= 0f)
            {
                isFadingOut = false;
                source.Stop();
            }
        }

        /// <summary>
        /// The clip at index, or null with a warning when the list has none there.
        /// </summary>
        private static AudioClip GetClip(List<AudioClip> list, int index)
        {
            if (list == null || index < 0 || index >= list.Count)
            {
                Debug.LogWarning("SoundController: no clip at index " + index);
                return null;
            }
            return list[index];
        }
    }
}
