/*
 * Checks the audio settings through the settings screen and AudioManager: the mute button, the
 * music and effects sliders, the values they store in PlayerPrefs, the mixer levels after a
 * restart, and the music cross-fades between the chapter, shop and ambient clips. Volume reads a
 * mixer group's exposed "Volume" parameter, and DragSlider moves a slider handle with a real
 * screen drag. Restarts call GameHost.Start directly rather than Play.Start, so the stored
 * preferences survive and can be checked.
 */
using System.Linq;
using Hexagon;
using Host;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class SoundTests
    {
        /// <summary>
        /// Reads the decibel level from the group's mixer; the bool returned by GetFloat is not
        /// checked.
        /// </summary>
        private static float Volume(UnityEngine.Audio.AudioMixerGroup group)
        {
            group.audioMixer.GetFloat("Volume", out float value);
            return value;
        }

        /// <summary>
        /// Drags from the handle's screen point to the screen point worldDx world units to its
        /// right, so a negative worldDx moves it left.
        /// </summary>
        private static void DragSlider(CustomSlider slider, float worldDx)
        {
            Vector2 from = GameHost.ScreenPoint(slider.drag);
            Vector2 to = Camera.main.WorldToScreenPoint(slider.drag.transform.position + new Vector3(worldDx, 0, 0));
            GameHost.Drag(from, to - from);
        }

        [Fact]
        public void Settings_mute_and_the_two_sliders_are_stored_applied_and_come_back_on_a_restart()
        {
            Play.ToMap();
            Play.Tap("BtnSettings");
            SettingsScreen settings = ScreenManager.Instance.settingsScreen;
            Assert.True(settings.gameObject.activeSelf);

            Play.Tap("MuteButton");
            // Mute drives the global mixer to -80 dB, stores isMute as 1 and hides the sound icon.
            Assert.Equal(-80f, Volume(AudioManager.Instance.GlobalMixer));
            Assert.Equal(1, PlayerPrefs.GetInt("isMute"));
            Assert.False(settings.transform.Find("MuteButton/Icon/Sound").gameObject.activeSelf);

            // Ten world units left pushes the music slider to its bottom, -80 dB; one unit left on
            // the effects slider lands near -30 dB, checked to one decimal place.
            DragSlider(settings.MusicSlider, -10f);
            Assert.Equal(-80f, PlayerPrefs.GetFloat("audiovolume", 0f), 1);
            Assert.Equal(-80f, Volume(AudioManager.Instance.AudioMixer), 1);
            DragSlider(settings.SFXSlider, -1f);
            Assert.Equal(-30f, PlayerPrefs.GetFloat("sfxvolume", 0f), 1);

            // A restart with the preferences kept: mute and the effects level must be applied to
            // the mixers again during loading.
            GameHost.Start();
            GameHost.Wait(3f);
            Assert.Equal(-80f, Volume(AudioManager.Instance.GlobalMixer));
            Assert.Equal(-30f, Volume(AudioManager.Instance.SFXMixer), 1);
            Play.Tap("SkipButton");
            Play.Tap("BtnStart");
            GameHost.Wait(1f);
            Play.Tap("BtnSettings");
            // Under the linear mapping checked in the next test, -30 dB reads back as (-30 + 80) /
            // 80 = 0.625.
            Assert.InRange(ScreenManager.Instance.settingsScreen.SFXSlider.currentValue, 0.62f, 0.63f);

            Play.Tap("MuteButton");
            // The second tap unmutes, returning the global mixer to 0 dB.
            Assert.Equal(0f, Volume(AudioManager.Instance.GlobalMixer));
        }

        [Fact]
        public void Volumes_map_from_zero_to_one_onto_minus_80_to_0_decibels_and_other_values_are_refused()
        {
            Play.ToMap();
            AudioManager.Instance.UpdateMusicVolume(0.5f);
            // 0.5 maps to 0.5 * 80 - 80 = -40 dB, both on the mixer and in the stored value.
            Assert.Equal(-40f, Volume(AudioManager.Instance.AudioMixer));
            Assert.Equal(-40f, PlayerPrefs.GetFloat("audiovolume", 0f));

            Play.Tap("BtnSettings");
            CustomSlider slider = ScreenManager.Instance.settingsScreen.MusicSlider;
            float before = slider.currentValue;
            // An out-of-range value must leave the slider unchanged and log the error line.
            slider.currentValue = 1.5f;
            Assert.Equal(before, slider.currentValue, 3);
            Assert.Contains("Error: Cannot set a value greater than 1 or smaller than 0", Debug.Lines);
        }

        [Fact]
        public void Mute_stored_earlier_silences_the_game_from_the_start_whatever_the_volumes()
        {
            Play.Start();
            // The preferences are written right after the start, before the wait during which the
            // game loads and applies them.
            PlayerPrefs.SetInt("isMute", 1);
            PlayerPrefs.SetFloat("audiovolume", 0f);
            GameHost.Wait(3f);
            Assert.Equal(-80f, Volume(AudioManager.Instance.GlobalMixer));
            // The stored 0 dB reaches the music mixer as it is, while the global mixer alone
            // carries the mute.
            Assert.Equal(0f, Volume(AudioManager.Instance.AudioMixer));
        }

        [Fact]
        public void Music_cross_fades_between_the_chapter_the_shop_and_the_ambient_clip_and_buttons_click()
        {
            Play.ToMap();
            AudioManager audio = AudioManager.Instance;
            Play.Tap("ChapterButton_Wolf(Clone)");
            // Either the click or the wolf howl clip may be on one of the manager's sources after
            // the chapter tap.
            Assert.Contains(audio.GetComponents<AudioSource>(), s => s.clip == audio.ButtonClick || s.clip == audio.WolfHowl);
            Play.Tap("StartButton");
            Assert.Contains(audio.GetComponents<AudioSource>(), s => s.clip == audio.ButtonClick);
            GameHost.Wait(4f);
            Assert.Equal(Play.Chapter(0).chapterAudio, audio.AmbientSource.clip);
            // After the fade-in, the ambient source plays chapter 0's clip at full volume.
            Assert.Equal(1f, audio.AmbientSource.volume, 2);

            Play.Tap("BtnGotoShop");
            GameHost.Wait(0.5f);
            // Half a second into the shop the volume has dropped below 1, so the fade is under
            // way.
            Assert.True(audio.AmbientSource.volume < 1f);
            GameHost.Wait(5f);
            Assert.Equal(audio.Shop, audio.AmbientSource.clip);
            Assert.True(audio.AmbientSource.isPlaying);

            Play.Tap("BtnCloseShop");
            GameHost.Wait(5f);
            // Closing the shop switches to the general Ambient clip, not back to the chapter's
            // clip.
            Assert.Equal(audio.Ambient, audio.AmbientSource.clip);
        }
    }
}
