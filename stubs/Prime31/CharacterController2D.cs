// Stand-in for Prime31's CharacterController2D (written from its callers): moves the transform, stopping at the solid box colliders of other objects.
using UnityEngine;

namespace Prime31
{
    public class CharacterController2D : MonoBehaviour
    {
        public class CharacterCollisionState2D
        {
            public bool right, left, above, below;

            public void reset() => right = left = above = below = false;
        }

        // Which sides were blocked during the last move.
        public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();

        public bool isGrounded => collisionState.below;

        // Contacts closer than this count as touching (float drift); overlaps thinner than it are not blocking.
        const float Epsilon = 0.001f;

        // Sweeps x then y against the enabled, non-trigger BoxCollider2Ds of other active objects, using
        // this object's BoxCollider2D bounds, and stops each axis at contact. Like the library, an axis
        // with zero movement is not swept (so standing still does not report grounded).
        public void move(Vector3 deltaMovement)
        {
            collisionState.reset();
            BoxCollider2D own = GetComponent<BoxCollider2D>();
            if (own == null)
            {
                transform.position += deltaMovement;
                return;
            }
            var solids = new System.Collections.Generic.List<Bounds>();
            foreach (Collider2D c in Loop.ActiveColliders())
                if (c is BoxCollider2D && !c.isTrigger && c.gameObject != gameObject) solids.Add(c.bounds);

            Vector3 min = own.bounds.min, max = own.bounds.max;
            float dx = deltaMovement.x, dy = deltaMovement.y;

            if (dx != 0f)
            {
                foreach (Bounds b in solids)
                {
                    if (min.y >= b.max.y - Epsilon || max.y <= b.min.y + Epsilon) continue;
                    if (dx > 0f && b.min.x >= max.x - Epsilon && b.min.x - max.x <= dx)
                    {
                        dx = Mathf.Max(0f, b.min.x - max.x);
                        collisionState.right = true;
                    }
                    else if (dx < 0f && b.max.x <= min.x + Epsilon && min.x - b.max.x <= -dx)
                    {
                        dx = -Mathf.Max(0f, min.x - b.max.x);
                        collisionState.left = true;
                    }
                }
                min.x += dx;
                max.x += dx;
            }

            if (dy != 0f)
            {
                foreach (Bounds b in solids)
                {
                    if (min.x >= b.max.x - Epsilon || max.x <= b.min.x + Epsilon) continue;
                    if (dy > 0f && b.min.y >= max.y - Epsilon && b.min.y - max.y <= dy)
                    {
                        dy = Mathf.Max(0f, b.min.y - max.y);
                        collisionState.above = true;
                    }
                    else if (dy < 0f && b.max.y <= min.y + Epsilon && min.y - b.max.y <= -dy)
                    {
                        dy = -Mathf.Max(0f, min.y - b.max.y);
                        collisionState.below = true;
                    }
                }
            }

            transform.position += new Vector3(dx, dy, deltaMovement.z);
        }
    }
}
