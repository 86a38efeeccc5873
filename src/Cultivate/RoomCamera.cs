/*
 * Drives a room camera that swings sideways around a hidden Origin point behind it and keeps
 * facing away from that point. Touch drags, leftover momentum and a spring that pulls back inside
 * a horizontal range all add to one running offset, m_TranslationTotalOffset, which Move turns
 * into camera motion. Init derives that range and the Origin from the clamp box and radius.
 * SetMovement reuses the spring for scripted moves toward a world point and calls a callback when
 * the move ends. Short taps raycast into furniture or the character.
 */
using UnityEngine;
 
namespace Cultivate
{
    public class RoomCamera : MonoBehaviour 
    {

        private Camera _camera;
        public Camera Camera
        {
            get
            {
                return _camera;
            }
        }

        /// <summary>
        /// Share of the screen width that a drag must cross to sweep the whole translation range.
        /// </summary>
        [SerializeField]
        private float screenX = 1;

        [SerializeField]
        private float scrollFactor = 1;

        [SerializeField]
        private float rayDistance;

        [SerializeField]
        private Transform clamp;

        [SerializeField]
        private float radius;

        /// <summary>
        /// Amount subtracted from each end of the range in Init; Clamp also uses it as the
        /// overshoot allowed past those ends.
        /// </summary>
        [SerializeField]
        private Vector2 offsetSpringY;

        [SerializeField]
        private UIDragObject.DragEffect dragEffect;

        [SerializeField]
        private bool smoothDragStart;

        [SerializeField]
        private float defaultSpringStrength = 13f;

        [SerializeField]
        private float movementAmount;

        /// <summary>
        /// Index 1 is true while a two-finger gesture is in progress, so single-touch handling
        /// stays off for that time.
        /// </summary>
        private bool[] m_oldTouches;

        /// <summary>
        /// 1 means the current touch is still a tap and 2 means it has become a drag; -1 means no
        /// touch is being tracked.
        /// </summary>
        private int touchId = -1;

        private float m_oldTouchDistance = 0;
        private float m_touchMoveDistance = 0;

        private float m_DragPlane;
        private float m_RCos;
        private float m_Multiple;

        private float m_Length;

        /// <summary>
        /// Ends of the range that the spring pulls m_TranslationTotalOffset back into.
        /// </summary>
        private float m_TranslationMinY;
        private float m_TranslationMaxY;

        /// <summary>
        /// Hidden pivot behind the camera, created once in Init. Move points the camera along the
        /// line from this pivot.
        /// </summary>
        private Transform m_Origin;
        private float m_OriginPlane;

        private bool mouseMoved;

        private Bounds m_Bounds;

        private bool m_DragStarted = false;

        private Vector3 m_OriginPosition;
        private bool m_Pressed;
        private float m_Momentum;
        private float m_TranslationOffset;
        private float m_TranslationTotalOffset;
        private bool m_InSpring;
        private float m_Target;
        private float m_Threshold;
        private float m_Current;
        private Vector3 mousePosition;
        private Vector3 delta;
        private System.Action onComplete;

        /// <summary>
        /// When set, OnEnable keeps the camera where it was instead of returning it to its starting
        /// pose.
        /// </summary>
        private bool m_notResetToOrigin;
        public bool NotResetToOrigin
        {
            set
            {
                m_notResetToOrigin = value;
            }
            get
            {
                return m_notResetToOrigin;
            }
        }

        /// <summary>
        /// Awake needs the clamp transform, and the camera stays off until OnEnable turns it on.
        /// </summary>
        private void Awake()
        {
            _camera = GetComponent<Camera>();
            m_OriginPosition = transform.position;
            m_Bounds = new Bounds(clamp.position, clamp.lossyScale);
            m_oldTouches = new bool[2];
            Init();

            isActive = true;

            _camera.enabled = false;
        }

        /// <summary>
        /// Works in camera space: the clamp centre's depth becomes the drag plane, and the box's
        /// left and right edges, scaled by radius over box width, become the range. Example: box
        /// width 10, radius 2 gives a scale of 0.2; edges at x = -5 and 5 give a range of -1 to 1.
        /// </summary>
        private void Init()
        {
            Vector3 v0 = _camera.transform.InverseTransformPoint(clamp.position);
            m_DragPlane = v0.z;

            Vector3 v1 = _camera.transform.InverseTransformPoint(m_Bounds.min);
            float left = v1.x;
            Vector3 v2 = _camera.transform.InverseTransformPoint(m_Bounds.max);
            float right = v2.x;
            float multiple = radius / m_Bounds.size.x;
            if (right < left)
            {
                m_TranslationMaxY = left * multiple;
                m_TranslationMinY = right * multiple;
            }
            else
            {
                m_TranslationMaxY = right * multiple;
                m_TranslationMinY = left * multiple;
            }

            if (m_Origin == null)
            {
                m_Origin = new GameObject("Origin").transform;
            }
            // Places Origin behind the camera at drag plane depth times scale over (1 - scale).
            // Example: depth 8 and scale 0.2 give 8 × 0.2 / 0.8 = 2 units back.
            m_OriginPlane = m_DragPlane * multiple / (1 - multiple);
            m_Origin.position = _camera.transform.TransformPoint(-Vector3.forward * m_OriginPlane);
            m_Origin.rotation = _camera.transform.rotation;

            m_TranslationMinY -= offsetSpringY.x;
            m_TranslationMaxY -= offsetSpringY.y;

            m_Multiple = 1;
            m_SpringStrength = defaultSpringStrength;
        }

        private void OnEnable()
        {
            if (!m_notResetToOrigin)
            {
                ResetToOrigin();
                m_TranslationOffset = 0;
                m_TranslationTotalOffset = 0;
                m_Multiple = 1;
            }
            _camera.enabled = true;
        }

        /// <summary>
        /// Clearing onComplete here means an auto-move that is interrupted by disabling the camera
        /// never calls back.
        /// </summary>
        private void OnDisable()
        {
            _camera.enabled = false;

            m_Momentum = 0f;
            m_Pressed = false;
            m_InSpring = false;
            m_AutoMoving = false;
            onComplete = null;
        }

        private void ResetToOrigin()
        {
            transform.position = m_OriginPosition;
            transform.rotation = m_Origin.rotation;
        }

        /// <summary>
        /// Returns the signed distance from the total offset back into the range, or 0 when it is
        /// already inside. Example: range -1 to 1 with a total of 1.5 returns -0.5.
        /// </summary>
        private float Offset()
        {
            float os = 0f;
            if (m_TranslationMinY > m_TranslationTotalOffset)
            {
                os = m_TranslationMinY - m_TranslationTotalOffset;
            }
            if (m_TranslationMaxY < m_TranslationTotalOffset)
            {
                os = m_TranslationMaxY - m_TranslationTotalOffset;
            }
            return os;
        }

        /// <summary>
        /// Hard limit that lets the offset go past the range by warp. It shortens this frame's step
        /// by the excess so that Move never carries the camera beyond the limit. Example: max 1,
        /// warp.y 0.5, total 1.8, step 0.6 becomes step 0.3 and total 1.5.
        /// </summary>
        private void Clamp(Vector2 warp)
        {
            if (m_TranslationTotalOffset < m_TranslationMinY - warp.x)
            {
                m_TranslationOffset -= m_TranslationTotalOffset - m_TranslationMinY + warp.x;
                m_TranslationTotalOffset = m_TranslationMinY - warp.x;
            }

            if (m_TranslationTotalOffset > m_TranslationMaxY + warp.y)
            {
                m_TranslationOffset -= m_TranslationTotalOffset - m_TranslationMaxY - warp.y;
                m_TranslationTotalOffset = m_TranslationMaxY + warp.y;
            }
        }

        /// <summary>
        /// Returns true whenever the offset is outside the range. A deferred correction starts a
        /// spring whose target is the Offset() distance, measured from the current position.
        /// </summary>
        private bool Constrain(bool immediate)
        {
            if (clamp != null)
            {
                float os = Offset();
                if (os != 0f)
                {
                    if (immediate)
                    {
                        Move();
                    }
                    else
                    {
                        m_InSpring = true;
                        m_Target = os;
                        m_Threshold = 0f;
                        m_Current = 0f;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pressing stops momentum and any spring. Releasing with MomentumAndSpring starts the
        /// pull-back, unless a scripted move owns the spring.
        /// </summary>
        public void Press(bool isPressed)
        {
            if (isPressed) m_DragStarted = false;

            if (clamp != null)
            {
                m_Pressed = isPressed;

                if (isPressed)
                {
                    m_Momentum = 0f;
                    m_InSpring = false;
                }
                else if (dragEffect == UIDragObject.DragEffect.MomentumAndSpring && !m_AutoMoving)
                {
                    Constrain(false);
                }
            }

        }

        public void Drag(Vector2 delta)
        {
            // Prevents the drag "jump".
            if (smoothDragStart && !m_DragStarted)
            {
                m_DragStarted = true;
                return;
            }

            // Normalises the drag to a fraction of the width. Example: a 250-pixel drag on a
            // 1000-pixel screen with screenX 1 over a range of width 2 gives an offset of -0.5, so
            // dragging right moves the camera the opposite way.
            delta.x /= screenX * Screen.width;
            m_TranslationOffset = -delta.x * (m_TranslationMaxY - m_TranslationMinY);

            m_TranslationTotalOffset += m_TranslationOffset;
            Clamp(offsetSpringY);
            Move();

            // Adds about two thirds of the weighted step to momentum, which Update spends after
            // release.
            m_Momentum = Mathf.Lerp(m_Momentum, m_Momentum + m_TranslationOffset * movementAmount, 0.67f);

            // Without MomentumAndSpring, going past the range is handled at once and the momentum
            // is dropped.
            if (dragEffect != UIDragObject.DragEffect.MomentumAndSpring && Constrain(true))
            {
                m_Momentum = 0f;
            }
        }

        void Update()
        {
            // Runs three stages in order: momentum, then spring, then touch input. The first two
            // still run while input is blocked further down.
            float delta = RealTime.deltaTime;

            if (m_Pressed)
            {
                // Disable the spring movement
                m_InSpring = false;
            }
            else if (Mathf.Abs(m_Momentum) > 0.01f)
            {
                // Spends momentum as this frame's step. A scripted move or a spring already
                // running is cancelled when the camera has come back inside the range.
                m_TranslationOffset = NGUIMath.SpringDampen(ref m_Momentum, 9f, delta);
                m_TranslationTotalOffset += m_TranslationOffset;
                Clamp(offsetSpringY);
                Move();

                if (!Constrain(dragEffect == UIDragObject.DragEffect.None))
                {
                    m_InSpring = false;
                }
            }

            // Momentum is damped here every frame, pressed or not, as well as by the step above.
            NGUIMath.SpringDampen(ref m_Momentum, 9f, delta);
            if (m_InSpring)
            {
                // The stop threshold is fixed once per spring at 1% of the starting distance.
                // Example: a target of 5 stops within 0.05.
                if (m_Threshold == 0f)
                {
                    m_Threshold = Mathf.Abs(m_Target - m_Current) * 0.01f;
                }

                float current = NGUIMath.SpringLerp(m_Current, m_Target, m_SpringStrength, delta);

                // m_Current and m_Target are measured from where the spring started, so only the
                // change made this frame is applied.
                m_TranslationOffset = current - m_Current;
                m_TranslationTotalOffset += m_TranslationOffset;
                Clamp(offsetSpringY);
                Move();

                m_Current = current;

                if (m_Threshold >= Mathf.Abs(m_Target - m_Current))
                {
                    m_InSpring = false;
                    // Only auto-moves started by SetMovement end here, with or without a
                    // callback. Spring strength is restored before it runs.
                    if (m_AutoMoving)
                    {
                        m_AutoMoving = false;
                        m_SpringStrength = defaultSpringStrength;
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    }
                }
            }

            // Touch input is ignored while the camera is inactive, the decorate system is
            // animating, or a scripted move is running.
            if (!isActive || UIDecorateSystem.Instance.isAnimating || m_AutoMoving) return;

            if (UnityEngine.Input.touchCount == 0)
            {
                m_oldTouches[0] = false;
                m_oldTouches[1] = false;
                m_oldTouchDistance = 0f;
            }
            else if (UnityEngine.Input.touchCount == 1)
            {
                // On the first single-touch frame after a two-finger gesture, only the flags are
                // reset. Handling of that touch resumes on the next frame.
                if (!m_oldTouches[1])
                {
                    Touch touch = UnityEngine.Input.touches[0];
                    if (touch.phase == TouchPhase.Began)
                    {
                        touchId = 1;
                        m_touchMoveDistance = 0f;
                        Press(true); 
                    }
                    //drag background
                    if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Moved)
                    { 
                        m_touchMoveDistance += touch.deltaPosition.magnitude;
                        // More than 10 pixels of travel in total turns the tap into a drag, so its
                        // release does not raycast.
                        if (m_touchMoveDistance > 10f)
                        {
                            touchId = 2;
                        }
                        Drag(touch.deltaPosition);
                    }

                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        // Only an uncancelled touch that never went past the drag distance counts
                        // as a tap.
                        if (touchId == 1 && touch.phase == TouchPhase.Ended)
                        {
                            Raycast(touch.position);
                        }
                        Press(false);
                        touchId = -1;
                    }
                }
                else
                {
                    m_oldTouches[0] = true;
                    m_oldTouches[1] = false;
                    m_oldTouchDistance = 0f;
                }

            }
            else
            {
                // Two or more fingers only record the distance between the first two touches.
                if (!m_oldTouches[1])
                {
                    m_oldTouches[0] = true;
                    m_oldTouches[1] = true;
                    m_oldTouchDistance = (UnityEngine.Input.touches[0].position - UnityEngine.Input.touches[1].position).magnitude;
                }
                else
                {
                    m_oldTouchDistance = (UnityEngine.Input.GetTouch(0).position - UnityEngine.Input.GetTouch(1).position).magnitude;
                }
            }
        }

        /// <summary>
        /// Slides the camera sideways along Origin's right axis and then turns it to face away from
        /// Origin, so it sweeps an arc. m_RCos is sqrt(1 + (total / origin distance)²); for example
        /// a total of 3 and a distance of 4 give 1.25.
        /// </summary>
        private void Move()
        {
            transform.position += m_Origin.right * m_TranslationOffset * m_Multiple;
            transform.forward = (transform.position - m_Origin.position).normalized;
            float mov = m_TranslationTotalOffset / m_OriginPlane;
            m_RCos = Mathf.Sqrt(1 + mov * mov);
        }

        /// <summary>
        /// A tap over NGUI is dropped. Otherwise the ray only hits the Furniture layer within
        /// rayDistance.
        /// </summary>
        private void Raycast(Vector3 mousePosition)
        {
            if (UICamera.Raycast(UnityEngine.Input.mousePosition))
            {
                return;
            }
            Ray ray = _camera.ScreenPointToRay(mousePosition);
            RaycastHit hitInfo;
            if (!Physics.Raycast(ray, out hitInfo, rayDistance, 1 << Layers.Instance.Furniture))
            {
                return;
            }
            if (hitInfo.transform.CompareTag("Player"))
            {
                // Keeps the camera pose so that returning from the character screen does not reset
                // it.
                m_notResetToOrigin = true;
                Game.Instance.isModelToPanel = true;
                IvyCloud.Instance.Statistics(string.Empty, string.Empty, "ui_click_screen_role", 0, null);
                UIScreenController.Instance.PushScreen("CharacterScreen");
                return;
            }
            // The FurnitureModel is looked for on the parent of the collider that was hit.
            FurnitureModel fm = hitInfo.collider.transform.parent.gameObject.GetComponent<FurnitureModel>();
            if (fm == null)
            {
                return;
            }
            fm.OnClick();
        }

        private bool isActive;
        public bool IsActive
        {
            set
            {
                isActive = value;
            }
            get
            {
                return isActive;
            }
        }

        public void SetToOrigin(System.Action complete)
        {
            SetToOrigin(defaultSpringStrength, complete);
        }

        public void SetToOrigin(float strength, System.Action complete)
        {
            SetMovement(m_OriginPosition, strength, complete);
        }

        public void SetMovement(Vector2 pos, System.Action complete)
        {
            SetMovement(pos, defaultSpringStrength, complete);
        }

        /// <summary>
        /// Puts the point in Origin space and projects it onto the drag plane, then scales it into
        /// offset units and makes it relative to the current total. Example: x/z 0.5, plane 8,
        /// scale 0.2 gives 4 × 0.25 = 1; with a total of 0.3 the target is 0.7.
        /// </summary>
        public void SetMovement(Vector2 pos, float strength, System.Action complete)
        {
            Vector3 v0 = m_Origin.transform.InverseTransformPoint(pos);
            float multiple = radius / m_Bounds.size.x;
            m_Target = multiple / (1 - multiple) * (v0.x / v0.z * m_DragPlane) - m_TranslationTotalOffset;
            m_Current = 0f;
            // Targets less than one unit away call the callback straight away and the camera does
            // not move.
            if (Mathf.Abs(m_Target - m_Current) < 1)
            {
                if (complete != null)
                {
                    complete();
                }
                return;
            }
            // Holds the camera under spring control. Update restores the default strength and
            // calls onComplete once the target is reached.
            m_SpringStrength = strength;
            m_Pressed = false;
            m_Momentum = 0f;
            m_AutoMoving = true;
            m_InSpring = true;
            m_Threshold = 0f;
            onComplete = complete;
        }

        private bool m_AutoMoving = false;

        private float m_SpringStrength;
    }
}
