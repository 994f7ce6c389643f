/*
 * Shows the current chapter's guide character during a level and has it warn when moves run low.
 * When level creation finishes, it activates itself, instantiates the chapter's guide prefab as a
 * child and moves that whole hierarchy to the "PowerCards" sorting layer. When the level starts
 * being destroyed it hides and destroys that instance; when the level ends it only hides. Move
 * events can open a speech balloon, and a tap on this object closes it.
 */
namespace Hexagon
{
    using HedgehogTeam.EasyTouch;
    using UnityEngine;

    public class ChapterGuide : BaseMonoBehaviour
    {
        /// <summary>
        /// Instance of the chapter's guide prefab. It is null until the first level has been
        /// created and is destroyed again when level teardown starts; the move and tap handlers use
        /// it.
        /// </summary>
        private GameObject _guidechapter;

        public GameObject guidechapter
        {
            get { return _guidechapter; }
        }

        public override void Start()
        {
            base.Start();
            this.gameObject.SetActive(false);
            this.eventManager.OnLevel_Stop_Creating_Level += this.EventManager_OnLevel_Stop_Creating_Level;
            this.eventManager.OnLevel_Start_Destroying_Level += this.EventManager_OnLevel_Start_Destroying_Level;
            this.eventManager.OnLevel_Ended += this.EventManager_OnLevel_Ended;
            this.eventManager.OnTile_MoveUsed += this.EventManager_OnTile_MoveUsed;
            EasyTouch.On_SimpleTap += this.EasyTouch_On_SimpleTap;
        }

        private void EventManager_OnTile_MoveUsed(Tile tile, float amount)
        {
            // Fires only when the count is exactly 5 in moves mode, so the warning shows
            // once per level as moves drop through 5.
            if (this.levelManager.currentLevel.numMoves == 5 && this.levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Moves)
            {
                this._guidechapter.GetComponent<Guide>().Speak("You're running out of moves, starchild!", new Vector3(0.4f, 0.4f, 0.4f), 0f);
                // The balloon and its "Text" child are set to "Guides" after SetSortingLayer has
                // put the whole guide on "PowerCards", so only the balloon draws on the other
                // layer.
                this._guidechapter.GetComponent<Guide>().SpeechBalloon.GetComponent<SpriteRenderer>().sortingLayerName = "Guides";
                this._guidechapter.GetComponent<Guide>().SpeechBalloon.transform.Find("Text").GetComponent<MeshRenderer>().sortingLayerName = "Guides";
                // A zero-length move to the guide's own position leaves it in place, so the tween
                // acts as a 3 second timer whose completion closes the balloon.
                LeanTween.move(this._guidechapter, this._guidechapter.transform.position, 0f).setDelay(3f).setOnComplete(() =>
                    {
                        this._guidechapter.GetComponent<Guide>().CloseBalloon();
                    });
            }
        }

        private void EasyTouch_On_SimpleTap(Gesture gesture)
        {
            // Only taps whose picked object is this holder close the balloon; taps anywhere else
            // are ignored.
            if (gesture.pickedObject == this.gameObject)
            {
                this._guidechapter.GetComponent<Guide>().CloseBalloon();
            }
        }

        private void EventManager_OnLevel_Ended()
        {
            this.gameObject.SetActive(false);
        }

        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            this.gameObject.SetActive(false);
            Destroy(this._guidechapter);
        }

        private void EventManager_OnLevel_Stop_Creating_Level()
        {
            this.gameObject.SetActive(true);
            this._guidechapter = Instantiate(this.levelManager.currentLevelConfig.GetChapter().Guide);
            this._guidechapter.transform.parent = this.gameObject.transform;
            this._guidechapter.transform.localPosition = Vector3.zero;
            this._guidechapter.transform.localScale = Vector3.one;
            this.SetSortingLayer("PowerCards", this._guidechapter);
        }

        /// <summary>
        /// Recursively sets the sorting layer on every SpriteRenderer and MeshRenderer below the
        /// given object, defaulting to this object. The root's own renderers are left as they are
        /// because only children are visited.
        /// </summary>
        public void SetSortingLayer(string layer, GameObject go = null)
        {
            if (go == null)
            {
                go = this.gameObject;
            }

            foreach (Transform child in go.transform)
            {
                SpriteRenderer spriteRenderer = child.GetComponent<SpriteRenderer>();
                if (spriteRenderer)
                {
                    spriteRenderer.sortingLayerName = layer;
                }
                MeshRenderer meshRenderer = child.GetComponent<MeshRenderer>();
                if (meshRenderer)
                {
                    meshRenderer.sortingLayerName = layer;
                }
                // Depth first: each child's whole subtree is handled before its next sibling.
                SetSortingLayer(layer, child.gameObject);
            }
        }
    }
}
