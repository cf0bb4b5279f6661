/*
 * Stand-in for the Unity engine's 2D physics (UnityEngine): box triggers only. Each frame, active
 * colliders that overlap, where one belongs to a Rigidbody2D, get OnTriggerEnter2D when they start
 * to overlap and OnTriggerExit2D when they stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            // Boxes are axis-aligned around the transform position; Unity's BoxCollider2D also
            // applies offset, scale and rotation.
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2
                && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }

    public class Rigidbody2D : Component { }

    internal static class Physics2D
    {
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static void Simulate()
        {
            List<BoxCollider2D> colliders = Host.objects.SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.isActiveAndEnabled).ToList();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            // With no isTrigger flag every overlap sends trigger messages, whereas Unity sends
            // them only when a collider is a trigger.
            foreach (BoxCollider2D body in colliders.Where(c => c.GetComponentInParent<Rigidbody2D>() != null))
            {
                foreach (BoxCollider2D other in colliders)
                {
                    if (other.GetComponentInParent<Rigidbody2D>() != body.GetComponentInParent<Rigidbody2D>() && body.Overlaps(other) && !now.Contains((other, body))) now.Add((body, other));
                }
            }
            foreach ((BoxCollider2D, BoxCollider2D) pair in now.Where(p => !touching.Contains(p)).ToList()) Tell(pair, "OnTriggerEnter2D");
            foreach ((BoxCollider2D, BoxCollider2D) pair in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList()) Tell(pair, "OnTriggerExit2D");
            touching = now;
        }

        private static void Tell((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            foreach (MonoBehaviour behaviour in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (behaviour.isActiveAndEnabled) Host.Send(behaviour, message, pair.b);
            foreach (MonoBehaviour behaviour in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (behaviour.isActiveAndEnabled) Host.Send(behaviour, message, pair.a);
        }
    }
}
