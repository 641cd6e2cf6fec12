/*
 * Runs a three-lane runner character on a CharacterController. Left, Right, Jump, Slide and Tap
 * change the velocity in moveDirection and the capsule shape, and Update ends lane changes,
 * applies gravity, moves the controller and ends jumps every frame. Flags such as _jump, _slide,
 * _dead, _rotation, moveLeftRight and _cover decide which inputs are accepted. Entering a
 * lane-marker trigger sets _line and _rotateLine, which turns Left and Right from lane changes
 * into 90° turns at a corner block. Touching road records the respawn point, hazards kill the
 * player until Tap revives them, and a finish item stops the run and starts a dance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.UI;
using Assets.Scripts.World;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Player
{
    /// <summary>
    /// Start reads these components with GetComponent, and the attributes make Unity add any that
    /// are missing when the script is attached.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Transform))]
    public class PlayerController : MonoBehaviour
    {
        private const float TILE_LENGHT = 8f;
        /// <summary>
        /// ROW_LENGHT is the sideways offset between lane centres that the turns snap to.
        /// MOVE_LEFT_RIGHT_STEP is the distance of one lane change. Both are 2.5, so one lane
        /// change covers the same distance as the gap between lane centres that turns use.
        /// </summary>
        private const float ROW_LENGHT = 2.5f;
        private const float MOVE_LEFT_RIGHT_STEP = 2.5f;
        private Animator _animator;
        private CharacterController _characterController;
        public GameObject FinishEffect;
        public GameObject FailEffect;
        public GameObject CoverEffect;
        private Transform _transform;
        private GameGUIController _gameGuiController;
        SmoothFollowScript _cameraController;

        /// <summary>
        /// MoveLeft and MoveRight have no switch case for the outer lane they move towards, so the
        /// value stays Left or Right at the edge even though the sideways move still runs.
        /// </summary>
        public PlayerLine _currentLine = PlayerLine.Middle;
        /// <summary>
        /// Set by OnTriggerEnter from the lane-marker tag. TurnLeft and TurnRight use it to choose
        /// the lane position after a turn, and it then becomes _currentLine.
        /// </summary>
        public PlayerLine _rotateLine;
        /// <summary>
        /// Non-null while the player is inside a lane-marker trigger. While it is set, Left and
        /// Right turn instead of changing lane, and MoveLeft and MoveRight refuse. It is cleared
        /// after a turn or on leaving a RotateBlock trigger.
        /// </summary>
        public GameObject _line;
        /// <summary>
        /// ShowHitEffect indexes this list with GetRandom(6), so indexes 0 to 5 are drawn. With
        /// fewer entries some draws throw, the empty catch absorbs the exception, and no effect
        /// appears.
        /// </summary>
        public List<GameObject> HitEffects;

        /// <summary>
        /// Sideways speed added during a lane change. At 5 units per second, the 2.5-unit step
        /// takes about half a second.
        /// </summary>
        float speedLeftRight = 5f;

        private bool _run;
        private float _turn;
        public bool _jump = false;
        private bool _slide;
        /// <summary>
        /// Counts seconds since death in Update. Tap revives the player only once this is above 1.
        /// </summary>
        private float _deadTime = 0;

        /// <summary>
        /// Subtracted from moveDirection.y each second while the player is not grounded, until y
        /// falls below -10.
        /// </summary>
        float gravity = 14f;
        
        /// <summary>
        /// Seconds a slide lasts before EndSlide restores the capsule.
        /// </summary>
        float slideLimit = 2f;
        /// <summary>
        /// Forward speed in units per second. Start overwrites it by difficulty, and it stays 10 if
        /// that lookup throws.
        /// </summary>
        float horizontalSpeed = 10f;
        float slideSpeed = 3f;
        /// <summary>
        /// Upward speed given at jump start. With gravity 14, a speed of 5 reaches zero after about
        /// 0.36 s, rising about 5²/(2·14) ≈ 0.89 units.
        /// </summary>
        float verticalSpeed = 5f;

        /// <summary>
        /// Capsule size saved when a jump starts. ScaleCapsuleForDead and ScaleCapsuleForAlive also
        /// use these fields to hold the size to restore after a death.
        /// </summary>
        private float height;
        private Vector3 center;
        /// <summary>
        /// Capsule height and center saved before a slide, restored when it ends.
        /// </summary>
        private float slideHeight;
        private Vector3 slideCenter;

        /// <summary>
        /// Velocity in world units per second. Update passes it to CharacterController.Move scaled
        /// by deltaTime: x and z carry forward and sideways motion, and y carries jump and gravity.
        /// </summary>
        public Vector3 moveDirection;

        /// <summary>
        /// True during a lane change. Update or a turn clears it once the position passes
        /// leftRightToPoint.
        /// </summary>
        public bool moveLeftRight;
        /// <summary>
        /// World point one lane step to the side, set when a lane change starts. Only the x or z
        /// part matching the heading is compared.
        /// </summary>
        Vector3 leftRightToPoint = new Vector3();

        /// <summary>
        /// The player uses Forward, LeftHorizontal or RightHorizontal. This decides whether lane
        /// changes are tracked on x or on z.
        /// </summary>
        public Direction CurrentDirection = Direction.Forward;
        Vector3 leftRightVector = Vector3.zero;
        private Vector3 targetPosition;
        /// <summary>
        /// Both hold the y position at jump start. Update ends the jump once y is back at or below
        /// startJumpY, and landing compares against beforeJumpY to detect landing higher than the
        /// take-off point.
        /// </summary>
        private float beforeJumpY;
        private float startJumpY;

        /// <summary>
        /// Names passed to the Animator. They must match the parameter names defined in the
        /// Animator Controller.
        /// </summary>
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
            public const string Roll = "Roll";

            public const string Fall = "Fall";
            public const string Win = "Win";
            public const string Dance = "Dance";

            public const string UpStairs = "UpStairs";
            public const string DownStairs = "DownStairs";

            public const string OnGround = "OnGround";
            public const string DanceType = "DanceType";
        }

        private bool _dead = false;
        /// <summary>
        /// _cover, set for four seconds by CoverFunc, makes EnemyItem hits harmless, though not
        /// Ground hits. _rotation is true while a turn repositions the player, and Update skips
        /// Move while it is set.
        /// </summary>
        private bool _cover = false;
        private bool _viewCover = false;
        private bool _rotation = false;
        private Vector3 startPoint;

        /// <summary>
        /// Respawn point. It is taken from the last road block touched, or from the block holding
        /// the hazard that killed the player. ScaleCapsuleForAlive and SetDirection need it set.
        /// </summary>
        private GameObject _livePoint;

        private void Start()
        {
            _animator = GetComponent<Animator>();
            _characterController = GetComponent<CharacterController>();
            _transform = GetComponent<Transform>();
            moveDirection = Vector3.zero;

            // FirstOrDefault followed by GetComponent means the GUI and camera objects must exist
            // with these tags when Start runs, or Start throws here.
            _gameGuiController =
                GameObject.FindGameObjectsWithTag(ItemTags.GUI).FirstOrDefault().GetComponent<GameGUIController>();
            _cameraController =
                GameObject.FindGameObjectsWithTag(ItemTags.MainCamera).FirstOrDefault()
                    .GetComponent<SmoothFollowScript>();

            _currentLine = PlayerLine.Middle;
            CurrentDirection = Direction.Forward;

            // Any exception here, including a missing GameManager or Settings or an unknown
            // difficulty, is caught, and horizontalSpeed keeps its default of 10.
            try
            {
                switch (GameManager.instance.Settings.Difficulty)
                {
                    case Difficulties.Easy:
                        horizontalSpeed = 12f;
                        break;
                    case Difficulties.Hard:
                        horizontalSpeed = 17f;
                        break;
                    case Difficulties.Normal:
                        horizontalSpeed = 15f;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception)
            {
                //do nothing
            }
        }

        /// <summary>
        /// Editor-only wire box showing the capsule. It is twice the radius wide and twice the
        /// height tall, centred at twice center.y above the pivot.
        /// </summary>
        private void OnDrawGizmos()
        {
            var _controller = GetComponent<CharacterController>();
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(transform.position + Vector3.up * 2 * _controller.center.y,
                new Vector3(_controller.radius * 2, _controller.height * 2, _controller.radius * 2));
        }
        /// <summary>
        /// The order matters: the lane-change end check runs before Move, and the jump end check
        /// runs after it, so a landing in this frame's Move is seen in the same frame.
        /// </summary>
        void Update()
        {
            if (_dead)
            {
                _deadTime += Time.deltaTime;
            }
            UpdateAnimator();

            
            // Ends a lane change once the target is passed. For example, moving right from x=0
            // towards 2.5 at 5 units per second, after about 0.5 s x ≥ 2.5: x velocity is zeroed
            // and the player faces along z again. There is no snap, so the position can pass the
            // target by one frame's movement.
            if (moveLeftRight)
            {
                if (CurrentDirection == Direction.Forward)
                {
                    if (moveDirection.x > 0 && _transform.position.x >= leftRightToPoint.x ||
                        moveDirection.x < 0 && _transform.position.x <= leftRightToPoint.x)
                    {
                        moveLeftRight = false;

                        moveDirection.x = 0;
                        var direction = new Vector3(_transform.position.x, this._transform.position.y,
                            this._transform.position.z + moveDirection.z);
                        _transform.LookAt(direction);
                    }
                }
                else if (CurrentDirection == Direction.LeftHorizontal || CurrentDirection == Direction.RightHorizontal)
                {
                    if (moveDirection.z > 0 && _transform.position.z >= leftRightToPoint.z ||
                        moveDirection.z < 0 && _transform.position.z <= leftRightToPoint.z)
                    {
                        moveLeftRight = false;

                        moveDirection.z = 0;
                        var direction = new Vector3(_transform.position.x + moveDirection.x, this._transform.position.y,
                            this._transform.position.z);
                        _transform.LookAt(direction);
                    }
                }
            }

            // Gravity builds only while airborne, and stops adding once the fall speed passes 10.
            if (!_characterController.isGrounded && moveDirection.y > -10f)
            {
                moveDirection.y -= gravity * Time.deltaTime;
            }
            if (!_rotation)
                _characterController.Move(moveDirection * Time.deltaTime);
            //проверяет попал ли юнитик на землю
            if (!_dead && _jump)
            {
                // Landing is accepted either when grounded or when back at the take-off height,
                // since isGrounded alone may not report the landing.
                if (_characterController.isGrounded || _transform.position.y <= startJumpY)
                {
                    ScaleCapsuleForJump(false);
                }
            }
        }

        private void ScaleCapsuleForSlide(bool slide)
        {
            if (slide)
            {
                // A second slide while sliding is ignored. That keeps EndSlide coroutines from
                // stacking and keeps the shrunk size from being saved as the size to restore.
                if (_slide)
                    return;
                SoundManagerController.instance.PlaySound(Sounds.Slide);
                // The slide divides height and center by three and ends after slideLimit seconds.
                slideHeight = _characterController.height;
                slideCenter = _characterController.center;
                StartCoroutine(EndSlide());
                _characterController.height = _characterController.height / 3f;
                _characterController.center = _characterController.center / 3f;
                _slide = true;
                // Plays the animation faster during a slide. UpdateAnimator resets the speed to 1
                // whenever the player is airborne.
                this._animator.speed = 1.5f;
            }
            else
            {
                // Restores whatever was saved at slide start, with no check of _slide. EndSlide
                // calls it after slideLimit seconds.
                _characterController.height = slideHeight;
                _characterController.center = slideCenter;
                this._animator.speed = 1f;
                _slide = false;
            }
        }

        private IEnumerator EndSlide()
        {
            yield return new WaitForSeconds(slideLimit);
            ScaleCapsuleForSlide(false);
        }
        /// <summary>
        /// Shrinks the capsule for a jump and restores it on landing. For example, height 2 with
        /// center y 1 becomes height 1 with center y 1.5, so the capsule spans 1.0 to 2.0 above the
        /// pivot instead of 0 to 2, lifting its bottom.
        /// </summary>
        private void ScaleCapsuleForJump(bool jump)
        {
            if (jump)
            {
                // Jumps are refused mid-air, while already jumping and while dead, without a sound.
                if (_jump || !_characterController.isGrounded || _dead)
                    return;
                SoundManagerController.instance.PlaySound(Sounds.Jump);
                _jump = true;
                startJumpY = this._transform.position.y;
                center = _characterController.center;
                height = _characterController.height;
                // Vertical speed is zeroed first, so every jump starts with exactly verticalSpeed
                // upwards, whatever gravity had built up.
                moveDirection.y = 0;
                beforeJumpY = this._transform.position.y;

                moveDirection += this._transform.up * verticalSpeed;

                _characterController.height = _characterController.height / 2f;
                _characterController.center = new Vector3(_characterController.center.x,
                    _characterController.center.y + _characterController.height / 2, _characterController.center.z);
            }
            else
            {
                // Runs once per jump: _jump is cleared here, so further calls from Update do
                // nothing until the next jump.
                if (_jump && !_dead)
                {
                    moveDirection.y = 0;
                    _jump = false;
                    _characterController.height = height;
                    _characterController.center = center;
                    // Landing more than 0.1 above the take-off point lifts the player and moves
                    // the capsule centre up. For example, take-off at y 0, landing at 0.5 and
                    // saved height 2 give y 1.5, a rise of 1.5, and the centre moves up 1.5.
                    if (this._transform.position.y - beforeJumpY > 0.1f)
                    {
                        this._transform.position = _transform.position + Vector3.up * _characterController.height / 2f;
                        var deltaHeigth = this._transform.position.y - beforeJumpY;
                        _characterController.center = _characterController.center + Vector3.up * deltaHeigth;
                    }
                }
            }
        }

        private void ScaleCapsuleForDead()
        {
            if (!_dead)
            {
                // Saves the capsule size before shrinking it, so ScaleCapsuleForAlive can restore
                // it; mid-jump or mid-slide that is the size saved when the jump or slide began.
                center = _jump ? center : _slide ? slideCenter : _characterController.center;
                height = _jump ? height : _slide ? slideHeight : _characterController.height;
                _jump = false;
                _dead = true;

                // The dead capsule is shorter and its centre sits at a fixed 1.2 with the saved x
                // and z. A strong downward push and zeroed horizontal speed drop the player in
                // place.
                _characterController.height = height / 2.1f;
                _characterController.center = new Vector3(center.x, 1.2f, center.z);

                moveDirection += -15f * _transform.up;
                _animator.SetBool(AnimatorParameters.Fall, true);
                moveDirection.z = 0f;
                moveDirection.x = 0f;
                moveLeftRight = false;
            }
        }

        /// <summary>
        /// Shows the cover effect and makes enemy hits harmless for four seconds.
        /// </summary>
        private IEnumerator CoverFunc()
        {
            _cover = true;
            CoverEffect.SetActive(true);
            yield return new WaitForSeconds(4);
            CoverEffect.SetActive(false);
            _cover = false;
        }

        /// <summary>
        /// Undoes ScaleCapsuleForDead with the size it saved, and places the player 0.1 below the
        /// respawn point. SetDirection then re-aims the player along that point's block.
        /// </summary>
        private void ScaleCapsuleForAlive()
        {
            if (_dead)
            {
                _characterController.height = height;
                _characterController.center = center;
                moveDirection.y = 0;


                _dead = false;
                _deadTime = 0;
                _animator.SetBool(AnimatorParameters.Fall, false);
                _transform.position = new Vector3(_livePoint.transform.position.x,
                    _livePoint.transform.position.y - 0.1f,
                      _livePoint.transform.position.z); //после взрыва перелетаим не туда, в лайфпоинт перемещаем

                SetDirection();
            }
        }

        /// <summary>
        /// Maps the respawn block's Direction to one of three headings, faces a point 10 units
        /// ahead along it, and resets the lane to Middle. For example, a ForwardToLeft block gives
        /// LeftHorizontal, facing x−10. A Direction in none of the cases leaves CurrentDirection
        /// unchanged and looks at the world origin.
        /// </summary>
        private void SetDirection()
        {
            _currentLine = PlayerLine.Middle;
            var direction = _livePoint.transform.parent.gameObject.GetComponent<BlockController>().Direction;
            Vector3 targetPosition = new Vector3();
            switch (direction)
            {
                case Direction.Forward:
                case Direction.LeftToForward:
                case Direction.RightToForward:
                case Direction.ForwardUp:
                case Direction.Finish:
                case Direction.ShortForwardLeft:
                case Direction.ShortForwardRight:
                case Direction.ShortForwardCenter:
                    targetPosition = new Vector3(_livePoint.transform.position.x,  _livePoint.transform.position.y-0.1f,  _livePoint.transform.position.z + 10);
                    CurrentDirection = Direction.Forward;
                    break;
                case Direction.ForwardToLeft:
                case Direction.LeftHorizontal:
                case Direction.LeftUp:
                case Direction.LeftHorizontalUp:
                case Direction.ShortLeftHorizontalLeft:
                case Direction.ShortLeftHorizontalRight:
                case Direction.ShortLeftHorizontalCenter:
                    targetPosition = new Vector3(_livePoint.transform.position.x-10,  _livePoint.transform.position.y-0.1f,  _livePoint.transform.position.z);
                    CurrentDirection = Direction.LeftHorizontal;
                    break;
                case Direction.ForwardToRight:
                case Direction.RightHorizontal:
                case Direction.RightUp:
                case Direction.RightHorizontalUp:
                case Direction.ShortRightHorizontalLeft:
                case Direction.ShortRightHorizontalRight:
                case Direction.ShortRightHorizontalCenter:
                    targetPosition = new Vector3(_livePoint.transform.position.x+10,  _livePoint.transform.position.y-0.1f,  _livePoint.transform.position.z);
                    CurrentDirection = Direction.RightHorizontal;
                    break;
            }
            _transform.LookAt(targetPosition);
            // Damping is raised so the camera swings quickly. SetRotation then makes the camera
            // run a coroutine that holds 7 for half a second before dropping back to 0.8.
            _cameraController.rotationDamping = 8;
            _cameraController.SetRotation();
        }

        /// <summary>
        /// Forward is 1 only when there is velocity along the axis the player faces. The x test
        /// comes first, so during a lane change the diagonal facing makes it read moveDirection.x.
        /// </summary>
        private void UpdateAnimator()
        {
            float move = 0;
            if (Math.Abs(this._transform.forward.x) > 0)
            {
                if (Math.Abs(moveDirection.x) > 0)
                    move = 1f;
            }
            else if(Math.Abs(this._transform.forward.z) > 0)
            {
                if (Math.Abs(moveDirection.z) > 0)
                    move = 1f;
            }
            _animator.SetFloat("Forward", move, 0.1f, Time.deltaTime);
            _animator.SetFloat("Turn", _turn, 0.1f, Time.deltaTime);
            _animator.SetBool("Crouch", false);
            _animator.SetBool(AnimatorParameters.Slide, _slide);

            _animator.SetBool(AnimatorParameters.OnGround, _characterController.isGrounded);

            if (!_characterController.isGrounded)
            {

                // While airborne and not sliding, Jump is 0.05 only when the controller reports
                // vertical velocity. A y position of exactly 0 skips this.
                if (base.transform.position.y != 0.0f &&
                    !this._slide)
                {

                    var f = 0.0f;
                    if (this._characterController.velocity.y != 0.0f)
                        f = 0.05f;
                    this._animator.SetFloat(AnimatorParameters.Jump, f);
                    this._animator.SetFloat("JumpLeg", 0.12f);
                }
            }
            // Runs after the airborne block and overrides it, so Jump and JumpLeg go back to their
            // ground values whenever no jump is active, even during a fall.
            if (!_jump)
            {
                this._animator.SetFloat(AnimatorParameters.Jump, 0f);
                _animator.SetFloat("JumpLeg", 1f);
            }

            // Grounded frames keep the current animator speed, such as the slide's 1.5. Airborne
            // frames force it to 1.
            if (_characterController.isGrounded)
                return;

            _animator.speed = 1f;
        }

        private void FixedUpdate()
        {
        }

        /// <summary>
        /// Left and Right are the swipe entry points. Inside a lane-marker trigger they turn, and
        /// elsewhere they change lane.
        /// </summary>
        public void Right()
        {
            if (_line == null)
                MoveRight(); // здесь подставляем куда будем поворачивать при свайпе
            else
                TurnRight();
        }

        public void Left()
        {
            if (_line == null)
                MoveLeft();// здесь подставляем куда будем поворачивать при свайпе
            else
                TurnLeft();
        }

        /// <summary>
        /// A lane change in progress is ended first, as in Update. The player is then rotated 90°
        /// right, placed on the chosen lane of the corner block, and sent off along the new heading
        /// at horizontalSpeed.
        /// </summary>
        public void TurnRight()
        {
            if (GameManager.instance.State != GameState.Running || _dead)
                return;
            if (_line == null)
                return;
            if (moveLeftRight)
            {
                if (CurrentDirection == Direction.Forward)
                {
                    moveLeftRight = false;

                    moveDirection.x = 0;
                    var direction = new Vector3(_transform.position.x, this._transform.position.y,
                        this._transform.position.z + moveDirection.z);
                    _transform.LookAt(direction);
                }
                else if (CurrentDirection == Direction.LeftHorizontal ||
                         CurrentDirection == Direction.RightHorizontal)
                {
                    moveLeftRight = false;

                    moveDirection.z = 0;
                    var direction = new Vector3(_transform.position.x + moveDirection.x, this._transform.position.y,
                        this._transform.position.z);
                    _transform.LookAt(direction);
                }
            }

            _rotation = true;
            moveDirection.z = 0;
            moveDirection.x = 0;

            // LookRotation of the current right vector turns the player exactly 90° clockwise
            // about the vertical axis.
            _transform.rotation = Quaternion.LookRotation(_transform.right);

            // The lane marker must be a grandchild of the corner block's object, which must have a
            // BlockController, or this line throws.
            BlockController currentBlock = this._line.transform.parent.parent.GetComponent<BlockController>();
            // After a ForwardToLeft or ForwardToRight turn the player travels along x, so lanes
            // differ in z, and the sign flips with the block type. For example, with a
            // ForwardToRight block at z=100, Left gives z=102.5 and Right gives 97.5.
            if (currentBlock.Direction == Direction.ForwardToLeft ||
                currentBlock.Direction == Direction.ForwardToRight)
            {
                var pos = 0f;
                switch (_rotateLine)
                {
                    case PlayerLine.Left:
                        pos = currentBlock.transform.position.z + ROW_LENGHT*((currentBlock.Direction == Direction.ForwardToRight) ? 1 : -1);
                        break;

                    case PlayerLine.Middle:
                        pos = currentBlock.transform.position.z;
                        break;

                    case PlayerLine.Right:
                        pos = currentBlock.transform.position.z + ROW_LENGHT * ((currentBlock.Direction == Direction.ForwardToRight) ? -1 : 1);
                        break;
                }
                _transform.position = new Vector3(this._transform.position.x, this._transform.position.y, pos);
            }
            // For LeftToForward and RightToForward, the player ends up travelling along z, so
            // lanes differ in x: Left is 2.5 below the block's x and Right is 2.5 above.
            if (currentBlock.Direction == Direction.LeftToForward ||
                currentBlock.Direction == Direction.RightToForward)
            {
                var pos = 0f;
                switch (_rotateLine)
                {
                    case PlayerLine.Left:
                        pos = currentBlock.transform.position.x - ROW_LENGHT;
                        break;

                    case PlayerLine.Middle:
                        pos = currentBlock.transform.position.x;
                        break;

                    case PlayerLine.Right:
                        pos = currentBlock.transform.position.x + ROW_LENGHT;
                        break;
                }
                _transform.position = new Vector3(pos, this._transform.position.y, this._transform.position.z);
            }
            moveDirection += this._transform.forward * horizontalSpeed;
            _currentLine = _rotateLine;
            _line = null;
            _rotation = false;
            _cameraController.SetRotation();
            // A right turn from Forward gives RightHorizontal, and a right turn from either
            // horizontal heading returns to Forward.
            switch (CurrentDirection)
            {
                case Direction.Forward:
                    CurrentDirection = Direction.RightHorizontal;
                    break;
                case Direction.LeftHorizontal:
                case Direction.RightHorizontal:
                    CurrentDirection = Direction.Forward;
                    break;
            }
        }

        /// <summary>
        /// Mirrors TurnRight, with a 90° counter-clockwise rotation. From Forward the heading
        /// becomes LeftHorizontal.
        /// </summary>
        public void TurnLeft()
        {
            if (GameManager.instance.State != GameState.Running || _dead)
                return;
            if (_line == null)
                return;
            if (moveLeftRight)
            {
                if (CurrentDirection == Direction.Forward)
                {
                    moveLeftRight = false;

                    moveDirection.x = 0;
                    var direction = new Vector3(_transform.position.x, this._transform.position.y,
                        this._transform.position.z + moveDirection.z);
                    _transform.LookAt(direction);
                }
                else if (CurrentDirection == Direction.LeftHorizontal ||
                         CurrentDirection == Direction.RightHorizontal)
                {
                    moveLeftRight = false;

                    moveDirection.z = 0;
                    var direction = new Vector3(_transform.position.x + moveDirection.x, this._transform.position.y,
                        this._transform.position.z);
                    _transform.LookAt(direction);
                }
            }
            _rotation = true;
            moveDirection.z = 0;
            moveDirection.x = 0;

            _transform.rotation = Quaternion.LookRotation(_transform.right * -1f);

            BlockController currentBlock = this._line.transform.parent.parent.GetComponent<BlockController>();
            if (currentBlock.Direction == Direction.ForwardToLeft ||
               currentBlock.Direction == Direction.ForwardToRight)
            {
                var pos = 0f;
                switch (_rotateLine)
                {
                    case PlayerLine.Left:
                        pos = currentBlock.transform.position.z + ROW_LENGHT * ((currentBlock.Direction == Direction.ForwardToRight) ? 1 : -1);
                        break;

                    case PlayerLine.Middle:
                        pos = currentBlock.transform.position.z;
                        break;

                    case PlayerLine.Right:
                        pos = currentBlock.transform.position.z + ROW_LENGHT * ((currentBlock.Direction == Direction.ForwardToRight) ? -1 : 1);
                        break;
                }
                _transform.position = new Vector3(this._transform.position.x, this._transform.position.y, pos);
            }
            if (currentBlock.Direction == Direction.LeftToForward ||
                currentBlock.Direction == Direction.RightToForward)
            {
                var pos = 0f;
                switch (_rotateLine)
                {
                    case PlayerLine.Left:
                        pos = currentBlock.transform.position.x - ROW_LENGHT;
                        break;

                    case PlayerLine.Middle:
                        pos = currentBlock.transform.position.x;
                        break;

                    case PlayerLine.Right:
                        pos = currentBlock.transform.position.x + ROW_LENGHT;
                        break;
                }
                _transform.position = new Vector3(pos, this._transform.position.y, this._transform.position.z);
            }

            moveDirection += this._transform.forward * horizontalSpeed;
            _currentLine = _rotateLine;
            _line = null;
            _rotation = false;
            _cameraController.SetRotation();
            switch (CurrentDirection)
            {
                case Direction.Forward:
                    CurrentDirection = Direction.LeftHorizontal;
                    break;
                case Direction.LeftHorizontal:
                case Direction.RightHorizontal:
                    CurrentDirection = Direction.Forward;
                    break;
            }
        }

        /// <summary>
        /// Refused while the game is not running, while dead, during another lane change or turn,
        /// or inside a lane marker.
        /// </summary>
        public void MoveRight()
        {
            if (GameManager.instance.State != GameState.Running ||
                _dead ||
                moveLeftRight ||
                _rotation ||
                _line != null)
                return;
            SoundManagerController.instance.PlaySound(Sounds.LeftRight);
            switch (_currentLine)
            {
                case PlayerLine.Left:
                    this._currentLine = PlayerLine.Middle;
                    break;
                case PlayerLine.Middle:
                    this._currentLine = PlayerLine.Right;
                    break;
            }
            moveLeftRight = true;
            leftRightVector = _transform.right;

            // The target is one lane step to the right of the current position. Update ends the
            // move once the matching coordinate passes it.
            leftRightToPoint = this._transform.position + _transform.right * MOVE_LEFT_RIGHT_STEP;
            moveDirection += speedLeftRight*leftRightVector;
            // The player faces the combined sideways and forward velocity. For example, facing +z
            // at speed 15, moveDirection becomes (5,0,15), and the look point is the position plus
            // (10,0,15).
            var pointToLook = new Vector3(moveDirection.x, 0, moveDirection.z);
            var vector = this._transform.position + leftRightVector * speedLeftRight + pointToLook;

            startPoint = this._transform.position;
            _transform.LookAt(vector);

        }

        /// <summary>
        /// Mirrors MoveRight along −right, moving the lane index one step towards Left.
        /// </summary>
        public void MoveLeft()
        {
            if (GameManager.instance.State != GameState.Running ||
                _dead ||
                moveLeftRight ||
                _rotation ||
                _line != null)
                return;

            SoundManagerController.instance.PlaySound(Sounds.LeftRight);
            switch (_currentLine)
            {
                case PlayerLine.Right:
                    this._currentLine = PlayerLine.Middle;
                    break;
                case PlayerLine.Middle:
                    this._currentLine = PlayerLine.Left;
                    break;
            }
            moveLeftRight = true;

            leftRightVector = -_transform.right;
            leftRightToPoint = this._transform.position - _transform.right * MOVE_LEFT_RIGHT_STEP;

            moveDirection += speedLeftRight*leftRightVector;
            var pointToLook = new Vector3(moveDirection.x, 0, moveDirection.z);
            var vector = this._transform.position + leftRightVector * speedLeftRight + pointToLook;
            startPoint = this._transform.position;
            _transform.LookAt(vector);
        }

        /// <summary>
        /// While dead, a jump input acts as a Tap, which can revive the player.
        /// </summary>
        public void Jump()
        {
            if (this._dead)
            {
                Tap();
                return;
            }
            ScaleCapsuleForJump(true);
        }

        public void Slide()
        {
            // Refused unless the game is running, and while already sliding or dead.
            if (GameManager.instance.State != GameState.Running || _slide || _dead)
                return;
            ScaleCapsuleForSlide(true);
        }

        /// <summary>
        /// Zeroes z and adds horizontalSpeed along the facing. After a death has zeroed x and z,
        /// this gives exactly horizontalSpeed along the heading.
        /// </summary>
        public void StartMove()
        {
            _viewCover = false;
                 
            moveDirection.z = 0;
            
            moveDirection += this._transform.forward*horizontalSpeed;
        }

        private void StopAndDance(Vector3 position)
        {
            // Transforming a zero vector gives zero, so this stops all movement, including
            // vertical.
            moveDirection = _transform.TransformDirection(Vector3.zero);
            _transform.Rotate(_transform.up, 180);
            GameManager.instance.State = GameState.EndLevel;
            this._animator.SetBool(AnimatorParameters.Dance, true);
            // The level number picks one of ten dance variants. For example, level 23 gives
            // DanceType 3.
            var danceType = GameManager.instance.Score.Level%10;
            _animator.SetFloat(AnimatorParameters.DanceType, danceType);
            _gameGuiController.ShowSkipButton();
        }

        /// <summary>
        /// Only movement towards +z or any x movement counts, so moving along −z reports false.
        /// </summary>
        public bool IsMoved => !_dead && ((moveDirection.z > 0) || Math.Abs(moveDirection.x) > 0);

        /// <summary>
        /// With help turned off, the first tap while the game is not running and the player is
        /// alive starts the run. Otherwise a tap revives a player who has been dead for more than
        /// one second.
        /// </summary>
        public void Tap()
        {
            if (!GameManager.instance.Settings.ShowHelp)
            {
                if (GameManager.instance.State != GameState.Running && !_dead)
                {
                    GameManager.instance.State = GameState.Running;
                    StartMove();
                    return;
                }
            }
            if (_dead && _deadTime > 1)
            {
                _gameGuiController.HideDeadText();
                ScaleCapsuleForAlive();
                StartMove();
            }
            //стартует движение при тапе, если игра еще не началась и является ли помощью, и для случая, если чел упал 
        }

        /// <summary>
        /// Road contact keeps _livePoint current on every frame of contact. Ground and EnemyItem
        /// hits kill a living player, with cover protecting only against EnemyItem hits.
        /// </summary>
        private void OnControllerColliderHit(ControllerColliderHit hit)
        {
            if (hit.gameObject.tag == ItemTags.Road)
            {
                _livePoint = hit.gameObject.transform.GetComponent<BlockController>().LivePoint;
                return;
            }

            if (hit.gameObject.tag == ItemTags.Ground || hit.gameObject.tag == ItemTags.EnemyItem)
            {
                if (!_dead)
                {
                    if (!_cover || hit.gameObject.tag == ItemTags.Ground)
                    {
                        SoundManagerController.instance.PlaySound(Sounds.Dead);
                        // The fail effect appears at the enemy's position for enemy hits, and at
                        // the player's own position for ground hits.
                        ShowFailEffect(hit.gameObject.tag == ItemTags.EnemyItem
                            ? hit.gameObject.transform.position
                            : _transform.position);
                        ScaleCapsuleForDead();
                        _gameGuiController.ShowDeadText();

                        // An enemy hit takes its respawn point from the enemy's parent block and
                        // leaves the player dead until a tap.
                        if (hit.gameObject.tag != ItemTags.Ground)
                        {
                            _livePoint = hit.gameObject.transform.parent.GetComponent<BlockController>().LivePoint;
                            GameManager.instance.Score.DecreaseLive();
                        }
                        else
                        {
                            // A ground hit revives at once at the current respawn point, which
                            // also re-aims the player. It then sets _dead again with the timer at
                            // zero, so the player waits there for a tap after one second.
                            GameManager.instance.Score.DecreaseLive();
                            ScaleCapsuleForAlive();
                            _dead = true;
                            _transform.position = new Vector3(_livePoint.transform.position.x,
                                _livePoint.transform.position.y - 0.1f,
                                _livePoint.transform.position.z);
                        }
                    }
                    // Enemy items are destroyed on any contact while alive, including under cover.
                    if (hit.gameObject.tag == ItemTags.EnemyItem)
                    {
                        Destroy(hit.gameObject);
                    }
                }
                return;
            }
            // The finish item is destroyed before StopAndDance, so this branch runs once.
            // StopAndDance also sets the game state to EndLevel.
            if (hit.gameObject.tag == ItemTags.FinishItem)
            {
                var pos = hit.gameObject.transform.parent.position;
                MusicManagerController.instance.StopPlayMusic();
                SoundManagerController.instance.PlaySound(Sounds.Finish);
                Destroy(hit.gameObject);
                StopAndDance(pos);
            }
        }

        /// <summary>
        /// Random.Range with ints excludes 100, so a is 0 to 99. For mod 6, since 100 = 16·6 + 4,
        /// results 0 to 3 occur 17 times each and 4 to 5 occur 16 times each.
        /// </summary>
        private int GetRandom(int mod)
        {
            var a = Random.Range(0, 100);
            return a%mod;
        }

        /// <summary>
        /// Spawns a random hit-effect prefab at the position, rotated 90° about x and scaled to a
        /// tenth. A null entry spawns nothing.
        /// </summary>
        private void ShowHitEffect(Vector3 position)
        {
            try
            {
                var n = GetRandom(6);
                var go = HitEffects[n];
                if (go != null)
                {
                    var e = Instantiate(go, position, Quaternion.identity);
                    e.transform.rotation = Quaternion.Euler(90, 0, 0);
                    e.transform.localScale = new Vector3(.1f, .1f, .1f);
                }
            }
            catch {}
        }

        /// <summary>
        /// Same placement as ShowHitEffect, using the single FailEffect prefab. Nothing is spawned
        /// when it is unset.
        /// </summary>
        private void ShowFailEffect(Vector3 position)
        {
            try
            {
                if (FailEffect != null)
                {
                    var e = Instantiate(FailEffect, position, Quaternion.identity);
                    e.transform.rotation = Quaternion.Euler(90, 0, 0);
                    e.transform.localScale = new Vector3(.1f, .1f, .1f);
                }
            }
            catch {}
        }
        

        /// <summary>
        /// Each lane-marker tag records the marker and the lane the player will take after a turn.
        /// Entering another marker overwrites both.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == ItemTags.LineLeft)
            {
                _line = other.gameObject;
                _rotateLine = PlayerLine.Left;
                return;
            }
            if (other.gameObject.tag == ItemTags.LineMiddle)
            {
                _line = other.gameObject;
                _rotateLine = PlayerLine.Middle;
                return;
            }
            if (other.gameObject.tag == ItemTags.LineRight)
            {
                _line = other.gameObject;
                _rotateLine = PlayerLine.Right;
                return;
            }
        }
        /// <summary>
        /// _line is cleared only on leaving a RotateBlock-tagged trigger, not on leaving the marker
        /// itself, so turns stay possible until the player leaves that trigger.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            if (other.gameObject.tag == ItemTags.RotateBlock)
            {
                _line = null;
            }
        }
    }
}
