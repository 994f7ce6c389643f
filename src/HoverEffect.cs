/*
 * Makes the object drift around its starting position through its Rigidbody2D. Each physics step
 * adds a random nudge, damps the velocity and caps the speed, and every frame adds a pull back
 * once the object strays beyond MaxDistance.
 */
namespace Hexagon
{
    using UnityEngine;

    public class HoverEffect : MonoBehaviour
    {
        Vector3 StartPosition = Vector3.zero;
        public float MaxDistance = 0.14f;
        public float Easing = 0.999f;
        public float MaxSpeed = 1f;
        public float ForceFactor = 0.5f;

        private void Start()
        {
            this.StartPosition = this.transform.position;
        }

        private void Update()
        {
            // Vector2 distance ignores z. Beyond MaxDistance, a force toward the start with
            // magnitude equal to the distance is added, so an object 0.28 away is pulled with
            // 0.28.
            float distanceFromOrigin = Vector2.Distance(this.transform.position, this.StartPosition);
            if (distanceFromOrigin > this.MaxDistance)
            {
                Vector3 diff = this.StartPosition - this.transform.position;
                Vector3 dir = diff / distanceFromOrigin;
                this.GetComponent<Rigidbody2D>().AddForce(dir * distanceFromOrigin);
            }
        }

        private void FixedUpdate()
        {
            // Each axis gets a random value between -0.5 and 0.5, which is then scaled by
            // ForceFactor.
            Vector2 dir = new Vector2(-0.5f + Random.value, -0.5f + Random.value);
            this.GetComponent<Rigidbody2D>().AddForce(dir * this.ForceFactor);
            // An Easing of 0.999 keeps 99.9% of the velocity each step, before the clamp to
            // MaxSpeed.
            this.GetComponent<Rigidbody2D>().velocity = this.GetComponent<Rigidbody2D>().velocity * this.Easing;
            this.GetComponent<Rigidbody2D>().velocity = Vector2.ClampMagnitude(this.GetComponent<Rigidbody2D>().velocity, this.MaxSpeed);
        }
    }
}
