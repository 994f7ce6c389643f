/*
 * Plays looping background music with fades, and plays one-shot sound effects that can overlap.
 * Music volume, effect volume and mute are routed through three mixer groups. Music and effect
 * volumes are saved in PlayerPrefs as decibels, and the mute state is read from there in Start.
 * Music changes pass through FadeOut and FadeIn coroutines on one AmbientSource. These fades share
 * the _fading flag, which stops a new fade-in from starting while another fade-in is still
 * running.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

namespace Hexagon
{
    public class AudioManager : BaseManager<AudioManager>
    {
        public AudioClip Ambient;

        public AudioClip LineCollect;
        public AudioClip ButtonClick;

        public AudioClip TargetScoreReached;
        public AudioClip LevelGehaald;
        public AudioClip AwesomeScore;

        public AudioClip SpecialCreated;

        public AudioClip LevelFailed;

        public AudioClip ShowHideScreen;

        public AudioClip GemsBought;
        public AudioClip ItemBought;
        public AudioClip BurningFire;

        public AudioClip WarningMoves;

        public AudioClip EndScore;

        public AudioClip NewLevel;

        public AudioClip Special1;
        public AudioClip Special2;
        public AudioClip Special3;

        public AudioClip Shop;
        public AudioClip WolfHowl;
        public AudioClip DemonVoice;
        public AudioClip DragonVoice;
        public AudioClip LordVoice;
        public AudioClip CollectorTile;
        public AudioClip Powercard;
        public AudioClip FreeSpirit;
        public AudioClip UnlockChapter;
        public AudioClip FreeGem;

        /// <summary>
        /// Start uses this mixer only for mute; when it is null, the saved mute setting is ignored.
        /// </summary>
        public AudioMixerGroup GlobalMixer;
        public AudioMixerGroup AudioMixer;
        public AudioMixerGroup SFXMixer;

        /// <summary>
        /// PlayAudio creates this source if it is missing, but StopAudio expects it to exist
        /// already.
        /// </summary>
        public AudioSource AmbientSource;
        public AudioSource SFXSource;

        /// <summary>
        /// The amount of volume added or removed each frame; at 0.01, a full fade takes about 100
        /// frames.
        /// </summary>
        public float FadeStep = 0.01f;
        private bool _fading;

        public void Start()
        {
            // Turns the stored decibel value back into a 0–1 slider value: the default -10 gives
            // (80-10)/80 = 0.875, and UpdateMusicVolume maps that back to -10.
            UpdateMusicVolume((80 - Mathf.Abs(PlayerPrefs.GetFloat("audiovolume", -10f))) / 80);
            UpdateSFXVolume((80 - Mathf.Abs(PlayerPrefs.GetFloat("sfxvolume", -10f))) / 80);

            if (GlobalMixer != null)
            {
                // GetInt returns 0 for a missing key, so the game starts unmuted until isMute is
                // saved as 1.
                if (PlayerPrefs.GetInt("isMute") == 1)
                {
                    GlobalMixer.audioMixer.SetFloat("Volume", -80);
                }
                else 
                {
                    GlobalMixer.audioMixer.SetFloat("Volume", 0);
                }
            }
        }

        public void PlayAudio(AudioClip clip)
        {
            if (AmbientSource == null)
            {
                AmbientSource = gameObject.AddComponent<AudioSource>();
            }

            // If the requested clip is already assigned, nothing happens, so the current music
            // does not restart or fade again.
            if (AmbientSource.clip == clip)
            {
                return;
            }

            if (AmbientSource.isPlaying)
            {
                StartCoroutine(CrossFade(AmbientSource, clip));
            }
            else
            {
                // Setting the volume to zero means FadeIn's check (volume < 1) passes and the
                // music ramps up from silence.
                AmbientSource.volume = 0;
                StartCoroutine(FadeIn(AmbientSource, clip));
            }
        }

        public void PlaySFX(AudioClip clip, float delay = 0f)
        {
            StartCoroutine(PlaySFXRoutine(clip, delay));
        }

        IEnumerator PlaySFXRoutine(AudioClip clip, float delay)
        {
            // One source per effect lets effects overlap.
            AudioSource source = gameObject.AddComponent<AudioSource>();

            // Stops every FreeSpirit effect still playing whenever any effect starts. The new
            // source has no clip yet, so a new FreeSpirit still plays.
            var sources = gameObject.GetComponents<AudioSource>();

            for(int i = 0; i < sources.Length; i++)
            {
                if(sources[i].clip == FreeSpirit)
                {
                    sources[i].Stop();
                }
            }

            source.playOnAwake = false;
            source.outputAudioMixerGroup = SFXMixer;
            source.clip = clip;
            source.loop = false;
            
            if (delay > 0f) source.PlayDelayed(delay);
            else source.Play();

            // The component stays until its clip ends and is then removed, so sources do not pile
            // up on the GameObject.
            while(source.isPlaying)
            {
                yield return null;
            }

            Destroy(source);
            
        }

        public void StopAudio()
        {
            if (AmbientSource.isPlaying)
            {
                StartCoroutine(FadeOut(AmbientSource));
            }
        }

        IEnumerator CrossFade(AudioSource source, AudioClip clip)
        {
            // Runs in order: fade the old clip to silence, wait 0.1 s, then fade the new clip in
            // on the same source.
            yield return StartCoroutine(FadeOut(source));

            yield return new WaitForSeconds(0.1f);

            yield return StartCoroutine(FadeIn(source, clip));
        }

        IEnumerator FadeIn(AudioSource source, AudioClip clip)
        {
            if (!_fading && source.volume < 1f)
            {
                _fading = true;
                source.clip = clip;
                source.outputAudioMixerGroup = AudioMixer;
                source.loop = true;
                source.Play();

                // Unity keeps AudioSource.volume between 0 and 1, so adding FadeStep reaches
                // exactly 1 and the loop ends; the fade-out loop ends at 0 the same way.
                while (source.volume < 1f)
                {
                    source.volume += FadeStep;

                    yield return new WaitForEndOfFrame();
                }
            }

            yield return null;
            // This runs on both paths, so a refused fade-in also clears the flag.
            _fading = false;
        }

        IEnumerator FadeOut(AudioSource source)
        {
            if (!_fading && source.volume > 0)
            {
                while (source.volume > 0f)
                {
                    source.volume -= FadeStep;

                    yield return new WaitForEndOfFrame();
                }

                source.Stop();
            }

            yield return null;
            _fading = false;
        }

        public void UpdateMusicVolume(float volume)
        {
            if (AudioMixer == null)
            {
                return;
            }

            // Maps the slider range 0–1 linearly to -80–0 dB, so 0.5 becomes -40 dB.
            float newVolume = -80 + (volume * 80);
            AudioMixer.audioMixer.SetFloat("Volume", newVolume);
            // The value is saved in decibels, not as the slider value; Start reverses this with
            // its abs/80 formula.
            PlayerPrefs.SetFloat("audiovolume", newVolume);
        }

        public void UpdateSFXVolume(float volume)
        {
            if (SFXMixer == null)
            {
                return;
            }

            float newVolume = -80 + (volume * 80);
            SFXMixer.audioMixer.SetFloat("Volume", newVolume);
            PlayerPrefs.SetFloat("sfxvolume", newVolume);
        }
    }
}
