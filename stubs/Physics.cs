// Stand-in for the Unity engine's physics, plain: colliders are axis-aligned boxes, a CharacterController
// stands on the ground plane y = 0 or on the top of a solid collider, and touches are sent as messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds { get { return new Bounds(transform.position + center, size); } }

        internal static Collider[] InScene()
        {
            return Engine.objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
        }

        internal bool Overlaps(Bounds a, float skin)
        {
            Bounds b = bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.z < b.max.z && b.min.z < a.max.z
                && a.min.y <= b.max.y + skin && b.min.y <= a.max.y + skin;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        HashSet<Collider> inside = new HashSet<Collider>();

        public CharacterController()
        {
            center = new Vector3(0, 1, 0);
            size = new Vector3(1, 2, 1);
        }

        // Moves, lands on the highest surface below, then sends OnControllerColliderHit for each solid collider touched.
        public void Move(Vector3 motion)
        {
            float wasY = transform.position.y;
            Vector3 p = transform.position + motion;
            Collider[] solids = InScene().Where(c => !c.isTrigger && c != this).ToArray();
            float ground = 0;
            foreach (Collider c in solids)
            {
                if (c.bounds.max.y <= wasY + 0.01f && c.Overlaps(new Bounds(p + center, size), 1000)) ground = Mathf.Max(ground, c.bounds.max.y);
            }
            isGrounded = p.y <= ground;
            if (isGrounded) p.y = ground;
            transform.position = p;
            foreach (Collider c in solids.Where(c => c.Overlaps(bounds, 0.01f)).ToArray())
            {
                if (c) gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c });
            }
        }

        // OnTriggerEnter goes to a controller's object when it starts to overlap a trigger.
        internal static void StepTriggers()
        {
            Collider[] all = InScene();
            foreach (CharacterController cc in all.OfType<CharacterController>())
            {
                HashSet<Collider> now = new HashSet<Collider>(all.Where(c => c.isTrigger && c.Overlaps(cc.bounds, 0)));
                foreach (Collider c in now.Where(c => !cc.inside.Contains(c)).ToArray())
                {
                    if (cc && c) cc.gameObject.SendMessage("OnTriggerEnter", c);
                }
                cc.inside = now;
            }
        }
    }
}
