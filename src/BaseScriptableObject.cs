/*
 * Base for the game's ScriptableObjects, giving them lazily cached access to the level, event,
 * line and screen manager singletons and an isActive flag.
 */
using UnityEngine;

namespace Hexagon{
	public class BaseScriptableObject : ScriptableObject {

		#region Private variable/properties

		private bool _isActive = false;
		private LevelManager _levelManager = null;
		private EventManager _eventManager = null;
		private LineManager _lineManager = null;
		private ScreenManager _screenManager = null;

		#endregion

		#region Public variable/properties

		public bool isActive{
			get{
				return _isActive;
			}
			set{
				_isActive = value;
			}
		}

		/// <summary>
		/// Each manager getter fetches the singleton on first use and then reuses it; OnDestroy
		/// clears the caches so the next access fetches again.
		/// </summary>
		protected LevelManager levelManager{
			get{
				if(_levelManager == null){
					_levelManager = LevelManager.Instance;
				}
				
				return _levelManager;
			}
		}
		
		protected EventManager eventManager{
			get{
				if(_eventManager == null){
					_eventManager = EventManager.Instance;
				}
				
				return _eventManager;
			}
		}

		protected LineManager lineManager{
			get{
				if(_lineManager == null){
					_lineManager = LineManager.Instance;
				}
				
				return _lineManager;
			}
		}

		protected ScreenManager screenManager{
			get{
				if(_screenManager == null){
					// Reached through MonoSingleton<ScreenManager>.Instance, unlike the other
					// three.
					_screenManager = MonoSingleton<ScreenManager>.Instance;
				}
				return _screenManager;
			}
		}

		#endregion

		#region Cleanup

		public virtual void OnDestroy(){
			_levelManager = null;
			_eventManager = null;
			_lineManager = null;
			_screenManager = null;
		}
		
		#endregion
	}
}
