/*
 * Settings dialog for the mute toggle and the sound-effect and music sliders. Start wires up the
 * buttons and sliders and restores the slider positions from the saved mixer volumes. Each enable
 * looks up the mute labels and icon by child path and redraws them from the saved mute flag.
 * Muting flips the flag, stores it in PlayerPrefs and sets the global mixer volume, while slider
 * changes go straight to the audio manager.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class SettingsScreen : BaseScreen
    {
        public ButtonBase CloseButton;
        public ButtonBase MuteButton;
        public CustomSlider SFXSlider;
        public CustomSlider MusicSlider;

        private GameObject _overlay;
        private GameObject _muteOnLabel;
        private GameObject _muteOffLabel;
        private GameObject _muteIcon;
        private bool _isMute;
        private Vector3 _position;

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
            base.Start();

            if(Application.isPlaying)
            {
                CloseButton.OnClickHandler = CloseScreen;

                MuteButton.OnClickHandler = SetMute;

                SFXSlider.OnChange.AddListener(SFXValueChange);
                MusicSlider.OnChange.AddListener(MusicValueChange);

                // Saved volumes are decibels from -80 to 0, mapped to 0..1: the default -10 gives
                // (80 - 10) / 80 = 0.875, and -80 gives 0.
                SFXSlider.currentValue = (80f - (Mathf.Abs(PlayerPrefs.GetFloat("sfxvolume", -10f)))) / 80f;
                MusicSlider.currentValue = (80f - (Mathf.Abs(PlayerPrefs.GetFloat("audiovolume", -10f)))) / 80f;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();

            // A missing child makes this throw, since Find then returns null before .gameObject is
            // read.
            _muteOnLabel = transform.Find("MuteOnLabel").gameObject;
            _muteOffLabel = transform.Find("MuteOffLabel").gameObject;
            _muteIcon = transform.Find("MuteButton/Icon/Sound").gameObject;

            GetMute();
            ChangeMuteLabels(_isMute);
        }

        public void SetMute(Gesture gesture)
        {
            _isMute = !_isMute;
            ChangeMuteLabels(_isMute);

            if(_isMute)
            {
                PlayerPrefs.SetInt("isMute", 1);
                // -80 dB on the mixer's exposed Volume parameter is the silent setting; 0 dB
                // restores the full level.
                audioManager.GlobalMixer.audioMixer.SetFloat("Volume", -80);
                Debug.Log("is Mute");
            }
            else
            {
                PlayerPrefs.SetInt("isMute", 0);
                audioManager.GlobalMixer.audioMixer.SetFloat("Volume", 0);
                Debug.Log("is NOT Mute");
            }
        }

        public void GetMute()
        {
            // No saved key counts as not muted, so a fresh install starts with sound on.
            if(!PlayerPrefs.HasKey("isMute"))
            {
                _isMute = false;
                return;
            }
            
            if(PlayerPrefs.GetInt("isMute") == 1)
            {
                _isMute = true;
            }
            else
            {
                _isMute = false;
            }
        }

        public void ChangeMuteLabels(bool mute)
        {
            if(mute)
            {
                // The bright colour marks the active state: when muted, the on label is bright,
                // the off label is dim and the sound icon is hidden.
                _muteOnLabel.GetComponent<TextMesh>().color = ColorUtil.HexToColor("979480FF");
                _muteOffLabel.GetComponent<TextMesh>().color = ColorUtil.HexToColor("525044FF");
                _muteIcon.SetActive(false);
            }
            else
            {
                _muteOnLabel.GetComponent<TextMesh>().color = ColorUtil.HexToColor("525044FF");
                _muteOffLabel.GetComponent<TextMesh>().color = ColorUtil.HexToColor("979480FF");
                _muteIcon.SetActive(true);
            }
        }
        
        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void CloseScreen(Gesture gesture)
        {
            Close(null);
        }

        public void SFXValueChange(float value)
        {
            audioManager.UpdateSFXVolume(value);
        }

        public void MusicValueChange(float value)
        {
            audioManager.UpdateMusicVolume(value);
        }
    }
}
