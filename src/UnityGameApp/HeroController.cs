/*
 * Drives a Rigidbody runner whose rotation is frozen. Each physics step turns the animator's Run
 * flag on and sets OnGround from _isGrounded. Swipe and tap handlers push the body or set its
 * velocity. Collisions with point or enemy items change GameManager's score or lives and destroy
 * the item. The ground, jump and crouch helpers share _isGrounded, _groundCheckDistance and
 * _slide: the check distance shrinks while rising, and the capsule is halved for a slide and
 * restored only when nothing overhead blocks it.
 */
using Assets.Scripts;
using Assets.Scripts.Common;
using UnityEngine;

namespace UnityGameApp
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Rigidbody))]
    public class HeroController : MonoBehaviour
    {
        private Animator _animator;
        private CharacterController _characterController;
        private Rigidbody _rigidbody;

        private bool _isGrounded = true;
        private bool _run;
        private bool _jump;
        private bool _slide;
        private float _gravityMultiplier = 2f;
        private float _groundCheckDistance = 0.1f;
        private float _origGroundCheckDistance;
        private float _jumpPower = 12f;
        private float _capsuleHeight;
        private Vector3 _capsuleCenter;
        private Vector3 _groundNormal;
        private CapsuleCollider _capsule;
        private const float k_Half = 0.5f;

        void Start()
        {
            _animator = GetComponent<Animator>();
            _rigidbody = GetComponent<Rigidbody>();
            // Freezing every rotation axis keeps collisions and impulses from tipping the body
            // over.
            _rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            // Kept so the airborne logic can restore the full check distance after shortening it.
            _origGroundCheckDistance = _groundCheckDistance;
            _capsule = GetComponent<CapsuleCollider>();
            // The original capsule size, restored when a slide ends.
            _capsuleHeight = _capsule.height;
            _capsuleCenter = _capsule.center;
        }

        void Update()
        {

        }


        void Move(Vector3 direction)
        {

        }

        private void FixedUpdate()
        {
            UpdateAnimator();
        }

        void UpdateAnimator()
        {
            _animator.SetBool(AnimatorParameters.Run, true);
            _animator.SetBool(AnimatorParameters.OnGround, _isGrounded);
        }

        void HandleAirborneMovement()
        {
            // Adds gravity times (multiplier - 1). With a multiplier of 2 and gravity of (0,
            // -9.81, 0), the extra force is (0, -9.81, 0), so the body feels double gravity.
            var extraGravityForce = (Physics.gravity * _gravityMultiplier) - Physics.gravity;
            _rigidbody.AddForce(extraGravityForce);
            // While rising, the ray is cut to 0.01 so the ground just left is not detected again;
            // falling restores 0.1.
            _groundCheckDistance = _rigidbody.velocity.y < 0 ? _origGroundCheckDistance : 0.01f;
        }

        void HandleGroundedMovement(bool slide, bool jump)
        {
            if (jump && !slide)
            {
                // A jump starts only from the Run state on animator layer 0. It sets vertical
                // speed to 12 directly and keeps the horizontal speed.
                if (_animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorParameters.Run))
                {
                    _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, _jumpPower, _rigidbody.velocity.z);
                    _isGrounded = false;
                    _animator.applyRootMotion = false;
                    _groundCheckDistance = 0.1f;
                }
            }
        }

        void CheckGroundStatus()
        {
            RaycastHit hitInfo;
            // Casts from 0.1 above the pivot, so with the default distance of 0.1 the ray reaches
            // down to the pivot's height.
            if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, _groundCheckDistance))
            {
                _groundNormal = hitInfo.normal;
                _isGrounded = true;
            }
            else
            {
                _isGrounded = false;
                _groundNormal = Vector3.up;
            }
        }

        void ScaleCapsuleForCrouching(bool slide)
        {
            if (_isGrounded && slide)
            {
                // Stops repeated calls from halving the capsule again. For example, a height of 2
                // and a center of (0, 1, 0) become 1 and (0, 0.5, 0) only once.
                if (_slide) return;
                _capsule.height = _capsule.height / 2f;
                _capsule.center = _capsule.center / 2f;
                _slide = true;
            }
            else
            {
                // Probes upward with a sphere of half the capsule radius over the standing height,
                // starting half a radius above the body.
                Ray crouchRay = new Ray(_rigidbody.position + Vector3.up * _capsule.radius * k_Half, Vector3.up);
                float crouchRayLength = _capsuleHeight - _capsule.radius * k_Half;
                // If the probe hits something, the method returns before restoring, so the capsule
                // stays halved until a later call finds room.
                if (Physics.SphereCast(crouchRay, _capsule.radius * k_Half, crouchRayLength))
                {
                    slide = true;
                    return;
                }
                _capsule.height = _capsuleHeight;
                _capsule.center = _capsuleCenter;
                _slide = false;
            }
        }

        private static class AnimatorParameters
        {
            public const string Speed = "Speed";
            public const string Idle = "Idle";
            public const string Walk = "Walk";
            public const string Run = "Run";
            public const string RunFast = "RunFast";
            public const string LeftStep = "LeftStep";
            public const string RightStep = "RightStep";
            public const string LeftTurn = "LeftStep";
            public const string RightTurn = "RightStep";
            public const string Jump = "Jump";
            public const string BigJump = "BigJump";
            public const string Slide = "Slide";
            public const string Dead = "Dead";
            public const string Win = "Win";
            public const string Dance = "Dance";
            public const string UpStairs = "UpStairs";
            public const string DownStairs = "DownStairs";
            public const string OnGround = "OnGround";
        }

        void OnSwipeRight()
        {
            // An impulse of 0.5 sideways, so the speed change depends on the body's mass.
            _rigidbody.AddForce(Vector3.right * 0.5f, ForceMode.Impulse);
        }

        void OnSwipeLeft()
        {
            _rigidbody.AddForce(Vector3.left * 0.5f, ForceMode.Impulse);
        }

        void OnSwipeUp()
        {
            // VelocityChange ignores mass: swiping up adds 6 to the vertical speed and swiping
            // down subtracts 10.
            _rigidbody.AddForce(Vector3.up * 6f, ForceMode.VelocityChange);
        }

        void OnSwipeDown()
        {
            _rigidbody.AddForce(Vector3.down * 10f, ForceMode.VelocityChange);
        }

        void OnTap()
        {
            // Toggles forward motion. If the body is moving forward, it stops completely, vertical
            // speed included. Otherwise its velocity becomes 4 straight forward, dropping any
            // sideways or vertical speed.
            if (_rigidbody.velocity.z > 0)
            {
                _rigidbody.velocity = Vector3.zero;
            }
            else
            {
                var velocity = 4f;
                _rigidbody.velocity = Vector3.forward * velocity;
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            // Point items raise the score and enemy items cost a life, and either item is
            // destroyed on contact.
            if (collision.gameObject.tag == "PointItem")
            {
                GameManager.instance.Score.IncreasePoints();
                Destroy(collision.gameObject);
            }
            if (collision.gameObject.tag == ItemTags.EnemyItem)
            {
                GameManager.instance.Score.DecreaseLive();
                Destroy(collision.gameObject);
            }
        }
    }
}
