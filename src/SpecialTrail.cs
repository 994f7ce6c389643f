/*
 * Deactivates this game object 1.2 seconds after DisableSelf is called.
 */
namespace Hexagon
{
    public class SpecialTrail : UnityEngine.MonoBehaviour
    {
        public void DisableSelf()
        {
            // Invoke finds Disable by name, so renaming that method silently breaks this.
            Invoke("Disable", 1.2f);
        }

        void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
