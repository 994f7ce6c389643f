/*
 * Places two chapter landscape sprites at the bottom corners of the camera view while a level
 * exists, and parks them outside the view when teardown starts. On level creation it activates
 * itself, positions the sprites and swaps in the current chapter's left and right images.
 * SetPosition does the placement based on _isVisible and can be called again to refit to the
 * camera.
 */
namespace Hexagon
{
    using UnityEngine;

    public class LevelLandscape : BaseMonoBehaviour
    {
        public GameObject landscapeLeft;
        public GameObject landscapeRight;
        public ParticleSystem glowParticle;

        /// <summary>
        /// Chooses between corner placement and off-view placement in SetPosition; set before each
        /// call to it.
        /// </summary>
        private bool _isVisible;

        public override void Start()
        {
            base.Start();
            this.gameObject.SetActive(false);
            this.eventManager.OnLevel_Stop_Creating_Level += this.EventManager_OnLevel_Stop_Creating_Level;
            this.eventManager.OnLevel_Start_Destroying_Level += this.EventManager_OnLevel_Start_Destroying_Level;
        }

        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            // Deactivates before repositioning, so the parked positions are applied to an inactive
            // object.
            this.gameObject.SetActive(false);
            this._isVisible = false;
            this.SetPosition();
        }

        private void EventManager_OnLevel_Stop_Creating_Level()
        {
            this.gameObject.SetActive(true);
            this._isVisible = true;
            this.SetPosition();

            // With no level config the sprites keep their previous images.
            if (this.levelManager.currentLevelConfig != null)
            {
                this.landscapeLeft.transform.GetComponent<SpriteRenderer>().sprite = this.levelManager.currentLevelConfig.GetChapter().ChapterLandscapeLeft;
                this.landscapeRight.transform.GetComponent<SpriteRenderer>().sprite = this.levelManager.currentLevelConfig.GetChapter().ChapterLandscapeRight;
            }
        }

        /// <summary>
        /// Does nothing outside play mode. The scale follows the orthographic size divided by 10,
        /// so a size of 5 halves the sprites.
        /// </summary>
        public void SetPosition()
        {
            if (Application.isPlaying)
            {
                float factor = Camera.main.orthographicSize / 10f;

                if (this._isVisible)
                {
                    // Viewport (0,0) and (1,0) are the bottom-left and bottom-right corners; z is
                    // forced to -5 so both sprites share one depth.
                    Vector3 left = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
                    Vector3 newLeftPos = new Vector3(left.x, left.y, -5f);
                    Vector3 right = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0f, 0f));
                    Vector3 newRightPos = new Vector3(right.x, right.y, -5f);

                    this.landscapeLeft.transform.localScale = new Vector3(factor, factor, factor);
                    this.landscapeLeft.transform.position = newLeftPos;

                    this.landscapeRight.transform.localScale = new Vector3(factor, factor, factor);
                    this.landscapeRight.transform.position = newRightPos;
                }
                else
                {
                    // Viewport (-1,2) lies one view width left of and one view height above the
                    // visible area, so both sprites are parked at that same point.
                    Vector3 left = Camera.main.ViewportToWorldPoint(new Vector3(-1f, 2f, 0f));
                    Vector3 newLeftPos = new Vector3(left.x, left.y, -5f);
                    Vector3 right = Camera.main.ViewportToWorldPoint(new Vector3(-1f, 2f, 0f));
                    Vector3 newRightPos = new Vector3(right.x, right.y, -5f);

                    this.landscapeLeft.transform.localScale = new Vector3(factor, factor, factor);
                    this.landscapeLeft.transform.position = newLeftPos;

                    this.landscapeRight.transform.localScale = new Vector3(factor, factor, factor);
                    this.landscapeRight.transform.position = newRightPos;
                }
            }
        }
    }
}
