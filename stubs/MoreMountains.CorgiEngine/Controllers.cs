// Stand-in for the MoreMountains.CorgiEngine platformer framework's movement: CorgiController moves
// its object each frame under gravity and lands on a collider below; ItemCorgiController is the
// same for pickups, which stop sliding once they land; AISimpleWalk walks an enemy.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CorgiControllerState
    {
        public bool IsGrounded;
    }

    public class CorgiController : MonoBehaviour
    {
        const float Skin = 0.05f;

        public float Gravity = -30f;
        public LayerMask PlatformMask = 1;

        Vector2 speed;

        public CorgiControllerState State { get; } = new CorgiControllerState();
        public Vector2 Speed => speed;

        public void SetSpeed(Vector2 newSpeed) => speed = newSpeed;
        public void AddVerticalForce(float force) => speed.y += force;
        public void SetHorizontalForce(float x) => speed.x = x;
        public void StopMoveHorizontal() => speed.x = 0f;

        protected virtual void Update()
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            speed.y += Gravity * dt;
            Vector3 move = speed * dt;
            State.IsGrounded = false;
            // Only ground below a falling object is checked in this stub, unlike the Corgi
            // Engine's controller, which also stops its object against walls and ceilings.
            if (speed.y <= 0f)
            {
                BoxCollider2D box = GetComponent<BoxCollider2D>();
                Vector3 bottom = box != null ? new Vector3(box.bounds.center.x, box.bounds.min.y) : transform.position;
                bool wasEnabled = box != null && box.enabled;
                if (box != null) box.enabled = false;
                RaycastHit2D ground = Physics2D.Raycast(bottom + Vector3.up * Skin, Vector2.down, Skin - move.y, PlatformMask);
                if (box != null) box.enabled = wasEnabled;
                if (ground)
                {
                    move.y = ground.point.y - bottom.y;
                    speed.y = 0f;
                    State.IsGrounded = true;
                }
            }
            transform.position += move;
        }
    }

    public class ItemCorgiController : CorgiController
    {
        protected override void Update()
        {
            base.Update();
            if (State.IsGrounded) StopMoveHorizontal();
        }
    }

    /// <summary>Walks at Speed in its direction, facing it (positive x scale faces right).</summary>
    public class AISimpleWalk : MonoBehaviour
    {
        public float Speed = 2f;
        public bool GoesRightInitially;

        float direction;
        float stopTime;
        CorgiController controller;

        void Awake()
        {
            controller = GetComponent<CorgiController>();
            direction = GoesRightInitially ? 1f : -1f;
        }

        public void SetDirection(bool isRight)
        {
            direction = isRight ? 1f : -1f;
            Face();
        }

        public void ChangeDirection()
        {
            direction = -direction;
            Face();
        }

        /// <summary>Stands still for the given time.</summary>
        public void StopMove(float time) => stopTime = time;

        /// <summary>Stops at once.</summary>
        public void StopMove() => Move(0f);

        public void Reset() => stopTime = 0f;

        /// <summary>
        /// The walker never turns by itself in this stub, unlike the Corgi Engine's AISimpleWalk,
        /// which turns back when it hits a wall and can be set to avoid holes.
        /// </summary>
        void Update()
        {
            if (stopTime > 0f)
            {
                stopTime -= Time.deltaTime;
                Move(0f);
            }
            else
            {
                Move(direction * Speed);
            }
        }

        void Move(float horizontalSpeed)
        {
            if (controller != null) controller.SetHorizontalForce(horizontalSpeed);
            else transform.position += new Vector3(horizontalSpeed * Time.deltaTime, 0, 0);
        }

        void Face()
        {
            Vector3 scale = transform.localScale;
            scale.x = Mathf.Abs(scale.x) * direction;
            transform.localScale = scale;
        }
    }
}
