/*
 * Generic base for the game's singleton managers. It gives subclasses lazy, cached access to the
 * other managers through protected properties. Each getter reads MonoSingleton<T>.Instance the
 * first time it is used. It reads it again whenever the cached field compares equal to null, and
 * Unity's overloaded == also treats a destroyed object as null. OnApplicationQuit clears the
 * cached level, event, line, screen and audio references.
 */
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The constraint lets any MonoBehaviour subclass use this as its base while also becoming a
    /// singleton itself.
    /// </summary>
    public class BaseManager<T>:MonoSingleton<T> where T : MonoBehaviour 
    {
        private LevelManager _levelManager;
        private EventManager _eventManager;
        private LineManager _lineManager;
        private ScreenManager _screenManager;
        private AudioManager _audioManager;
        private FacebookManager _facebookManager;

        protected LevelManager levelManager
        {
            get
            {
                if (_levelManager == null) _levelManager = MonoSingleton<LevelManager>.Instance;

                return _levelManager;
            }
        }

        protected EventManager eventManager
        {
            get
            {
                if (_eventManager == null) _eventManager = MonoSingleton<EventManager>.Instance;

                return _eventManager;
            }
        }

        protected LineManager lineManager
        {
            get
            {
                if (_lineManager == null) _lineManager = MonoSingleton<LineManager>.Instance;

                return _lineManager;
            }
        }

        protected ScreenManager screenManager
        {
            get
            {
                if (_screenManager == null) _screenManager = MonoSingleton<ScreenManager>.Instance;

                return _screenManager;
            }
        }

        protected AudioManager audioManager
        {
            get
            {
                if (_audioManager == null) _audioManager = MonoSingleton<AudioManager>.Instance;

                return _audioManager;
            }
        }

        protected FacebookManager facebookManager
        {
            get
            {
                if (_facebookManager == null) _facebookManager = MonoSingleton<FacebookManager>.Instance;

                return _facebookManager;
            }
        }

        /// <summary>
        /// Clearing the references at quit means no cached field keeps pointing to a manager that
        /// is being torn down.
        /// </summary>
        private void OnApplicationQuit()
        {
            _levelManager = null;
            _eventManager = null;
            _lineManager = null;
            _screenManager = null;
            _audioManager = null;
        }
    }
}
