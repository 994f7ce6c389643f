// Unity stand-in (plain stand-in for the phone): the touch screen that the host and the tests use
// to put a finger down, move it and lift it at a screen point (pixels, origin bottom left, as
// Unity's touches), and WWW, whose downloads fail as offline.
namespace UnityEngine
{
    public static class TouchScreen
    {
        public static bool isDown { get; private set; }
        public static Vector2 position { get; private set; }

        public static void Press(Vector2 screenPosition)
        {
            isDown = true;
            position = screenPosition;
        }

        public static void MoveTo(Vector2 screenPosition)
        {
            position = screenPosition;
        }

        public static void Release()
        {
            isDown = false;
        }

        internal static void Reset()
        {
            isDown = false;
        }
    }

    public class WWW : CustomYieldInstruction
    {
        public readonly string url;

        public WWW(string url)
        {
            this.url = url;
        }

        public override bool keepWaiting => false;
        public string error => "Cannot resolve destination host (offline)";
        public Texture2D texture => new Texture2D { name = "offline" };
    }
}
