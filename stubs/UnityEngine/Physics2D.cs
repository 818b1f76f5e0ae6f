// Stand-in for Unity: 2D colliders (axis-aligned boxes; trigger messages are sent by Loop)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static float defaultContactOffset = 0.01f;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        // The layer collision matrix, which a Unity project keeps in its settings.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored.Contains(layer1 < layer2 ? (layer1, layer2) : (layer2, layer1));
        }
    }

    public class Collider2D : Behaviour
    {
        static int nextId;
        [NonSerialized] internal readonly int id = ++nextId;
        public bool isTrigger;
        public Vector2 offset;
        public bool usedByEffector;
        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)Vector2.Scale(offset, transform.lossyScale), Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }
}
