/*
 * Base class for the game's behaviours, which also runs in edit mode. It looks up the manager
 * singletons through MonoSingleton on first use, caches them, and exposes them as protected
 * properties. Subclasses override the virtual Unity callbacks and call the base versions. On
 * application quit the cached references are cleared and isQuitting is set, so any later property
 * access looks the manager up again.
 */
using Hexagon;
using UnityEngine;

namespace Hexagon
{
	[ExecuteInEditMode]
	public class BaseMonoBehaviour : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Cleared in Awake and set only in OnApplicationQuit.
		/// </summary>
		private bool _isQuitting;

		private LevelManager _levelManager;
		private EventManager _eventManager;
		private LineManager _lineManager;
		private ScreenManager _screenManager;
		private AudioManager _audioManager;
		
		#endregion
		
		#region Properties
		
		public bool isQuitting
		{
			get { return _isQuitting; }
		}
		
		protected LevelManager levelManager
		{
			get
			{
				if (_levelManager == null)
				{
					_levelManager = MonoSingleton<LevelManager>.Instance;
				}
				
				return _levelManager;
			}
		}
		
		protected EventManager eventManager
		{
			get
			{
				if (_eventManager == null)
				{
					_eventManager = MonoSingleton<EventManager>.Instance;
				}
				
				return _eventManager;
			}
		}
		
		protected LineManager lineManager
		{
			get
			{
				if (_lineManager == null)
				{
					_lineManager = MonoSingleton<LineManager>.Instance;
				}
				
				return _lineManager;
			}
		}
		
		protected ScreenManager screenManager
		{
			get
			{
				if (_screenManager == null)
				{
					_screenManager = MonoSingleton<ScreenManager>.Instance;
				}
				
				return _screenManager;
			}
		}
		
		protected AudioManager audioManager
		{
			get
			{
				if (_audioManager == null)
				{
					_audioManager = MonoSingleton<AudioManager>.Instance;
				}
				
				return _audioManager;
			}
		}
		
		#endregion
		
		#region MonoBehaviour
		
		/// <summary>
		/// Subclasses that override Awake have to call base.Awake, as ButtonBase does, so that the
		/// quit flag starts out false.
		/// </summary>
		public virtual void Awake()
		{
			_isQuitting = false;
		}
		
		public virtual void Start()
		{
			
		}
		
		public virtual void Update()
		{
			
		}
		
		public virtual void OnDestroy()
		{
			
		}
		
		public virtual void OnApplicationQuit()
		{
			_levelManager = null;
			_eventManager = null;
			_lineManager = null;
			_screenManager = null;
			_audioManager = null;
			
			_isQuitting = true;
		}
		
		#endregion
	}
}
