using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The root of the game: shows the preloader, and when it is done brings in the game itself.
    /// </summary>
    public class Main : MonoSingleton<Main>
    {
        private GameObject _preloader;

        /// <summary>
        /// The background behind everything, coloured from its top to its bottom half.
        /// </summary>
        public SpriteRenderer BackgroundTop;
        public SpriteRenderer BackgroundBottom;

        void Start()
        {
            // The level editor's scene holds the game's objects already, so nothing is preloaded.
            if (FindObjectOfType<HexagonLevelEditor>() != null)
            {
                return;
            }

            _preloader = Instantiate(Resources.Load<GameObject>("Prefabs/Preloader"));
        }

        public void PreloadComplete()
        {
            Destroy(_preloader);
            Instantiate(Resources.Load<GameObject>("Prefabs/Game"));

            // Nothing else starts the store, analytics and Facebook.
            GROWManager.Instance.Init();
            AnalyticsManager.Instance.Init();
            FacebookManager.Instance.InitFB();

            FindObjectOfType<Header>().ShowIntro();
        }

        /// <summary>
        /// Sets the two colours of the background gradient.
        /// </summary>
        public void SetGradient(Color first, Color second)
        {
            BackgroundTop.color = first;
            BackgroundBottom.color = second;
        }
    }
}
