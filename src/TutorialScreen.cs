/*
 * Tutorial dialog that holds only inspector references for its title, description and navigation
 * buttons; it adds no behaviour.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class TutorialScreen : BaseScreen
    {
        public TextMesh Title;
        public WordWrap Description;
        public ButtonBase BtnPrev;
        public ButtonBase BtnNext;
        public ButtonBase BtnPlay;
        public ButtonBase ExtraContainer;
    }
}
