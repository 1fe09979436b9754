// Stand-in for the Unity engine, written from what the game calls: 2D rigid bodies, circle
// colliders and ray casts. Not Unity's code; see README.md.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component {
        public float mass = 1;
        public float inertia = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector2 velocity;            // world units a second
        public float angularVelocity;       // degrees a second, counter-clockwise
        Vector2 force;
        float torque;

        public Vector2 position { get { return transform.position; } }

        // Degrees counter-clockwise, read off the transform.
        float rotation {
            get {
                Vector3 up = transform.up;
                return Mathf.Atan2(-up.x, up.y) * Mathf.Rad2Deg;
            }
        }

        public void AddForce(Vector2 force) { this.force += force; }

        // torque / inertia is the angular acceleration in radians a second squared.
        public void AddTorque(float torque) { this.torque += torque; }

        // World to body frame.
        public Vector2 GetVector(Vector2 vector) {
            float a = -rotation * Mathf.Deg2Rad, cos = Mathf.Cos(a), sin = Mathf.Sin(a);
            return new Vector2(cos * vector.x - sin * vector.y, sin * vector.x + cos * vector.y);
        }

        // One fixed step for every body: forces, then drag, then the transform.
        internal static void Simulate() {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D body in PlayerLoop.live.OfType<Rigidbody2D>().ToArray()) {
                body.velocity = (body.velocity + body.force / body.mass * dt) / (1 + dt * body.drag);
                body.angularVelocity = (body.angularVelocity + body.torque / body.inertia * Mathf.Rad2Deg * dt) / (1 + dt * body.angularDrag);
                body.force = Vector2.zero;
                body.torque = 0;
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                body.transform.rotation = Quaternion.Euler(0, 0, body.rotation + body.angularVelocity * dt);
            }
        }
    }

    public class CircleCollider2D : Component {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D {
        public CircleCollider2D collider;
        public float distance;

        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D {
        // The nearest circle the ray meets within the distance; a ray that starts inside one hits
        // it at distance 0.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) {
            var hit = new RaycastHit2D();
            Vector2 d = direction / direction.magnitude;
            foreach (CircleCollider2D circle in PlayerLoop.live.OfType<CircleCollider2D>()) {
                Vector2 m = origin - (Vector2)circle.transform.position;
                float b = m.x * d.x + m.y * d.y;
                float c = m.x * m.x + m.y * m.y - circle.radius * circle.radius;
                float discriminant = b * b - c;
                if (discriminant < 0 || (c > 0 && b > 0))
                    continue;
                float t = Math.Max(0, -b - (float)Math.Sqrt(discriminant));
                if (t <= distance && (hit.collider == null || t < hit.distance)) {
                    hit.collider = circle;
                    hit.distance = t;
                }
            }
            return hit;
        }
    }
}
