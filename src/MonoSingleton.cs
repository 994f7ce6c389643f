using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Base of every singleton manager. Instance finds the live object of type T, or creates one on
    /// a new GameObject when there is none; since Unity's == treats a destroyed object as null, a
    /// destroyed instance is looked up (or made) again.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();

                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }

                return _instance;
            }
        }
    }
}
