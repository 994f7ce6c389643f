/*
 * Generic message dialog with a title, a wrapped description, a close button and an optional extra
 * prefab shown inside ExtraContainer.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class MessageScreen : BaseScreen
    {
        public TextMesh Title;
        public WordWrap Description;
        public ButtonBase BtnClose;
        public GameObject ExtraContainer;
        private GameObject _extra;

        public override void Start()
        {
            base.Start();

            BtnClose.OnClickHandler = Close;
        }

        /// <summary>
        /// Replaces any earlier extra with a new instance of the Resources prefab at the given
        /// path; a null or empty path only removes the old one.
        /// </summary>
        public void LoadExtra(string extra)
        {
            if(_extra)
            {
                Destroy(_extra);
                _extra = null;
            }

            if(!string.IsNullOrEmpty(extra))
            {
                _extra = Instantiate(Resources.Load(extra)) as GameObject;
                _extra.transform.SetParent(ExtraContainer.transform, false);
            }
        }
    }
}
