using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Base of the tutorials TutorialManager adds for a level or a special point.
    /// </summary>
    public class BaseTutorial : BaseMonoBehaviour
    {
    }
}
