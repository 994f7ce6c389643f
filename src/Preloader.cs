/*
 * Loading splash that spins three background layers every frame. After half a second it shows a
 * completion message, waits two more seconds and then tells Main that the preload is done.
 */
using System.Collections;
using Hexagon;
using UnityEngine;

namespace Hexagon
{
    public class Preloader : MonoBehaviour
    {
        public TextMesh Description;
        public GameObject Retry;
        public GameObject BgRotation1;
        public GameObject BgRotation2;
        public GameObject BgRotation3;

        IEnumerator Start()
        {
            Retry.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine("StartGame");
        }

        void Update()
        {
            BgRotation1.transform.Rotate(new Vector3(0, 0, Time.deltaTime * 10));
            BgRotation2.transform.Rotate(new Vector3(0, 0, -(Time.deltaTime * 10)));
            // The layers turn at 10, 10 and 5 degrees per second, the second in the opposite
            // direction.
            BgRotation3.transform.Rotate(new Vector3(0, 0, Time.deltaTime * 10 / 2));
        }

        IEnumerator StartGame()
        {
            Description.text = "Catching additional souls complete.\nStart finding your soul";
            yield return new WaitForSeconds(2f);
            Main.Instance.PreloadComplete();
        }
    }
}
