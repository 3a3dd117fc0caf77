/*
 * Turns single-pointer input from the UI camera into click and drag gestures on the container
 * object. Start subscribes OnGlobalCustomInput to UICamera.onCustomInput. Each handled call
 * refreshes internalCoords, casts the pointer onto a plane through the active region, and steps
 * the string state from NONE to CLICK_OBJECT and then to at most one drag mode. Container drags
 * move this transform's localPosition and on release bring it back into the min/max range. Object
 * drags only report positions, and each stage is announced through the public delegate fields.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ClickAndDragContainer : MonoBehaviour
    {
        /// <summary>
        /// When true, UpdateDebugCube and UpdateDebugClickPosition show translucent cubes for the
        /// active region and the last pointer hit; when false they destroy any that exist.
        /// </summary>
        public bool showActiveRegionDebugMarker = false;

        /// <summary>
        /// Range of localPosition that the container is tweened back into on release; these
        /// inspector values are used only when no desktop coordinates component was found or the
        /// platform is mobile.
        /// </summary>
        public float containerMinX = 0f;
        public float containerMaxX = 0f;
        public float containerMinY = 0f;
        public float containerMaxY = 0f;

        /// <summary>
        /// Must not be true together with verticalObjectDraggingEnabled; OnEnable disables the
        /// component and throws in that case.
        /// </summary>
        public bool verticalContainerDraggingEnabled = false;

        /// <summary>
        /// Top-left corner of the pointer-sensitive region, in the same space as the container's
        /// localPosition: the region spans x to x + width and y - height to y, and it stays put
        /// while the container itself is dragged.
        /// </summary>
        public Vector3 activeRegionPosition = new Vector3(0, 0);
        public float activeRegionWidth = 200f;
        public float activeRegionHeight = 200f;

        /// <summary>
        /// Working copy of the region and range values actually in use, rebuilt at every handled
        /// input by RefereshInternCoordinates.
        /// </summary>
        protected InternalDragCoordinates internalCoords;

        /// <summary>
        /// How far the pointer must move from the press point on one axis, in camera-local units,
        /// before a click turns into a drag; the test is strictly greater, so a move of exactly 40
        /// is still a click.
        /// </summary>
        public float dragActivationTolerance = 40f;

        public bool verticalObjectDraggingEnabled = true;
        public bool horizontalContainerDraggingEnabled = true;

        /// <summary>
        /// When true the click start, complete and cancel delegates fire even when nothing was
        /// under the pointer, with null as the argument; when false they fire only for a hit
        /// object.
        /// </summary>
        public bool objectClickEventsWithNullParameter = true;

        public delegate void GameObjectDelegate(GameObject gameObject);
        public delegate void GameObjectAndPositionDelegate(GameObject gameObject, Vector2 currentPos);
        public delegate void FloatDelegate(float currentVerticalPos);


        /// <summary>
        /// Holds one of the ClickAndDragState constants and is compared by string value.
        /// </summary>
        protected string state = "NONE";
        /// <summary>
        /// Colliders that veto a press: if the press ray hits any of them, the press is ignored and
        /// no state changes.
        /// </summary>
        public CustomList<Collider> blockingOverlappingColliders = new CustomList<Collider>();

        /// <summary>
        /// True from an accepted press until release; while true, input is processed even outside
        /// the active region so a drag keeps tracking.
        /// </summary>
        protected bool isPressed = false;
        /// <summary>
        /// Press point in camera-local space, the reference for the drag tolerance.
        /// </summary>
        protected Vector2 initalDownPosition;
        /// <summary>
        /// Object under the pointer at press time; cleared once a drag starts or the pointer is
        /// released.
        /// </summary>
        protected GameObject initalDownGameObject;

        /// <summary>
        /// Container coordinate minus pointer coordinate at drag start, so the container keeps its
        /// distance to the pointer: with x = 100 and the pointer at 40 the offset is 60, and a
        /// pointer at 10 then puts the container at 70.
        /// </summary>
        protected float dragContainerOffsetX;
        protected float dragContainerOffsetY;

        /// <summary>
        /// The object picked for a vertical object drag; nothing here moves it, it is only passed
        /// to the callbacks.
        /// </summary>
        protected GameObject draggedObject;
        /// <summary>
        /// Object's camera-local position minus the pointer's at drag start; added to later pointer
        /// positions to give the reported object position.
        /// </summary>
        protected Vector2 dragObjectOffset;


        protected ClickAndDragDesktopCoordinates desktopCoordinates;

        public GameObjectDelegate onObjectClickStart;
        public GameObjectDelegate onObjectClickComplete;
        public GameObjectDelegate onObjectClickCancel;

        public GameObjectAndPositionDelegate onObjectVerticalDragStart;
        public GameObjectAndPositionDelegate onObjectVerticalDragComplete;
        public GameObjectAndPositionDelegate onObjectVerticalDragPositionChange;

        public FloatDelegate onContainerHorizontalDragStart;
        public FloatDelegate onContainerHorizontalDragComplete;
        public FloatDelegate onContainerHorizontalDragPositionChange;

        public FloatDelegate onContainerVerticalDragStart;
        public FloatDelegate onContainerVerticalDragComplete;
        public FloatDelegate onContainerVerticalDragPositionChange;

        /// <summary>
        /// On touch platforms, the last touch position, reused on the release frame.
        /// </summary>
        protected Vector2 backOldTouchPosition;

        protected GameObject debugVisibleCubeObject;
        protected GameObject debugVisibleClickObject;

        /// <summary>
        /// Creates internalCoords before any input can arrive, hooks the UI camera's custom input
        /// and caches the first desktop coordinates component among children, inactive ones
        /// included.
        /// </summary>
        void Start()
        {
            this.internalCoords = new InternalDragCoordinates();

            UICamera.onCustomInput += this.OnGlobalCustomInput;

            ClickAndDragDesktopCoordinates[] list = this.gameObject.GetComponentsInChildren<ClickAndDragDesktopCoordinates>(true);
            if (list.Length >= 1)
            {
                this.desktopCoordinates = list[0];
            }
        }

        /// <summary>
        /// Unhooks the handler so the static UICamera event no longer calls into this destroyed
        /// component.
        /// </summary>
        void OnDestroy()
        {
            UICamera.onCustomInput -= this.OnGlobalCustomInput;
        }

        /// <summary>
        /// Drops the pressed object, the state and the stored touch position when the component is
        /// disabled.
        /// </summary>
        void OnDisable()
        {
            initalDownGameObject = null;

            this.state = ClickAndDragState.NONE;
            this.backOldTouchPosition = new Vector2(0, 0);

        }

        public string GetState()
        {
            return this.state;
        }

        /// <summary>
        /// Returns the cached desktop coordinates, searching the children again if none was found
        /// in Start; null when there are none.
        /// </summary>
        public ClickAndDragDesktopCoordinates GetDesktopCoordinates()
        {
            if (this.desktopCoordinates == null)
            {
                ClickAndDragDesktopCoordinates[] list = this.gameObject.GetComponentsInChildren<ClickAndDragDesktopCoordinates>(true);
                if (list.Length >= 1)
                {
                    this.desktopCoordinates = list[0];
                }
            }

            return this.desktopCoordinates;
        }

        protected Vector2 ConvertToVector2(Vector3 v3)
        {
            return new Vector2(v3.x, v3.y);
        }

        /// <summary>
        /// Builds a marker cube under the container's parent. It is red when the inspector
        /// coordinates are in use and blue for the desktop ones, and its collider is off so the
        /// blocking raycast can't hit it. It sits on the parent's layer and has a render queue of
        /// 10000 to draw over the UI. Because of its -90 degree turn about X, its local Z scale
        /// lies along the parent's Y axis.
        /// </summary>
        protected GameObject CreateDebugCube(string cubeName)
        {
            GameObject debugCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            debugCube.transform.parent = this.transform.parent;

            if (this.desktopCoordinates == null || PlatformCheckTool.IsMobile())
            {
                debugCube.renderer.material.color = new Color(1, 0f, 0f, 0.5f);
            }
            else
            {
                debugCube.renderer.material.color = new Color(0f, 0f, 1f, 0.5f);
            }
            debugCube.renderer.material.shader = Shader.Find("Transparent/Diffuse");

            GameObject.Destroy(debugCube.GetComponent<Rigidbody>());
            debugCube.GetComponent<Collider>().enabled = false;

            NGUITools.SetLayer(debugCube, this.transform.parent.gameObject.layer);
            debugCube.transform.localScale = new Vector3(500f, 500f, 500f);

            debugCube.transform.localPosition = new Vector3(0f, 0f, 0f);
            debugCube.transform.localRotation = Quaternion.Euler(new Vector3(-90f, -0f, 0f));

            debugCube.name = cubeName;

            debugCube.renderer.material.renderQueue = 10000;

            return debugCube;
        }

        /// <summary>
        /// Keeps the region marker in step with the flag; its centre goes to (x + width / 2, y -
        /// height / 2) of the active region, one unit lower in z, with the region height carried by
        /// the Z scale.
        /// </summary>
        protected void UpdateDebugCube()
        {


            if (showActiveRegionDebugMarker == false)
            {
                if (debugVisibleCubeObject != null)
                {
                    GameObject.Destroy(debugVisibleCubeObject);
                    debugVisibleCubeObject = null;
                }

                return;
            }

            if (debugVisibleCubeObject == null)
            {
                debugVisibleCubeObject = CreateDebugCube(gameObject.name + "_DEBUG");
            }

            float dragRegionWidth = this.internalCoords.activeRegionWidth;
            float dragRegionHeight = this.internalCoords.activeRegionHeight;

            debugVisibleCubeObject.transform.localPosition = new Vector3(this.internalCoords.activeRegionPosition.x + (dragRegionWidth / 2f), this.internalCoords.activeRegionPosition.y - (dragRegionHeight / 2f), this.internalCoords.activeRegionPosition.z - 1f);
            debugVisibleCubeObject.transform.localScale = new Vector3(dragRegionWidth, 10f, dragRegionHeight);
        }


        /// <summary>
        /// Places a 50 by 50 marker at the pointer hit, mapping the container-local hit back to
        /// parent space by scale and offset only: a hit at x = 10 with scale 2 and container x =
        /// 100 lands at 120.
        /// </summary>
        protected void UpdateDebugClickPosition(Vector3 planeLocaleHitPosition)
        {


            if (showActiveRegionDebugMarker == false)
            {
                if (debugVisibleClickObject != null)
                {
                    GameObject.Destroy(debugVisibleClickObject);
                    debugVisibleClickObject = null;
                }

                return;
            }

            if (debugVisibleClickObject == null)
            {
                debugVisibleClickObject = CreateDebugCube(gameObject.name + "DEBUG_CLICK ");
                debugVisibleClickObject.renderer.material.color = new Color(0, 1f, 0f, 1);
            }

            float width = 50f;
            float height = 50f;

            float xScaled = (planeLocaleHitPosition.x * this.gameObject.transform.localScale.x) + this.gameObject.transform.localPosition.x;
            float yScaled = (planeLocaleHitPosition.y * this.gameObject.transform.localScale.y) + this.gameObject.transform.localPosition.y;

            debugVisibleClickObject.transform.localPosition = new Vector3(xScaled, yScaled, planeLocaleHitPosition.z - 1f);
            debugVisibleClickObject.transform.localScale = new Vector3(width, 10f, height);
        }

        /// <summary>
        /// In play mode, rejects vertical object and vertical container dragging together by
        /// disabling itself and throwing.
        /// </summary>
        void OnEnable()
        {
            if (Application.isPlaying == true)
            {
                if (this.verticalObjectDraggingEnabled == true && this.verticalContainerDraggingEnabled == true)
                {
                    enabled = false;
                    NGUIDebug.Log(" verticalObjectDraggingEnabled and verticalContainerDraggingEnabled can not be enabled at the same time");
                    throw new UnityException(" verticalObjectDraggingEnabled and verticalContainerDraggingEnabled can not be enabled at the same time");
                }
            }
        }


        /// <summary>
        /// Reports the container's x after a horizontal drag ends; called directly or as a tween's
        /// completion callback.
        /// </summary>
        protected void DispatchEventOnContainerHorizontalDragComplete()
        {
            Vector3 position = gameObject.transform.localPosition;
            if (this.onContainerHorizontalDragComplete != null)
            {
                this.onContainerHorizontalDragComplete(position.x);
            }
        }

        protected void DispatchEventOnContainerVerticalDragComplete()
        {
            Vector3 position = gameObject.transform.localPosition;
            if (this.onContainerVerticalDragComplete != null)
            {
                this.onContainerVerticalDragComplete(position.y);
            }
        }


        /// <summary>
        /// Takes the inspector values when no desktop component is present or the platform is
        /// mobile, otherwise the desktop component's values, so the rest of the input code reads
        /// only internalCoords.
        /// </summary>
        protected void RefereshInternCoordinates()
        {
            if (this.desktopCoordinates == null || PlatformCheckTool.IsMobile())
            {
                this.internalCoords.activeRegionPosition = this.activeRegionPosition;
                this.internalCoords.activeRegionWidth = this.activeRegionWidth;
                this.internalCoords.activeRegionHeight = this.activeRegionHeight;

                this.internalCoords.containerMinX = this.containerMinX;
                this.internalCoords.containerMaxX = this.containerMaxX;
                this.internalCoords.containerMinY = this.containerMinY;
                this.internalCoords.containerMaxY = this.containerMaxY;

            }
            else
            {
                this.internalCoords.activeRegionPosition = this.desktopCoordinates.activeRegionPositionDesktop;
                this.internalCoords.activeRegionWidth = this.desktopCoordinates.activeRegionWidthDesktop;
                this.internalCoords.activeRegionHeight = this.desktopCoordinates.activeRegionHeightDesktop;

                this.internalCoords.containerMinX = this.desktopCoordinates.containerMinXDesktop;
                this.internalCoords.containerMaxX = this.desktopCoordinates.containerMaxXDesktop;
                this.internalCoords.containerMinY = this.desktopCoordinates.containerMinYDesktop;
                this.internalCoords.containerMaxY = this.desktopCoordinates.containerMaxYDesktop;
            }
        }


        /// <summary>
        /// Each call handles one step of the press, move and release sequence for the first mouse
        /// button or touch.
        /// </summary>
        protected void OnGlobalCustomInput()
        {
            if (!this.enabled)
            {
                return;
            }

            bool downPress = Input.GetMouseButtonDown(0);
            bool upPress = Input.GetMouseButtonUp(0);

            // Idle frames return before any raycast: only a new press or a press already in
            // progress goes on.
            if (isPressed == false && downPress == false)
            {
                return;
            }


            this.RefereshInternCoordinates();


            UICamera.MouseOrTouch mouseOrTouch = null;

            // Desktop players and the editor read the mouse; every other platform reads the first
            // touch.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.isEditor)
            {
                
                mouseOrTouch = UICamera.GetMouse(0);
            }
            else
            {
                mouseOrTouch = UICamera.GetTouch(0);

  // if there are no touches on mobile device, continue working with last known touch position
                if (upPress == true)
                {
                    mouseOrTouch.pos = this.backOldTouchPosition;
                }
                else
                {
                    this.backOldTouchPosition = mouseOrTouch.pos;
                }
            }
           
           
            // Intersects the pointer ray with a plane facing along -Z through the active region's
            // world position; if the ray misses the plane, the hit stays at the zero vector.
            Ray rayHit = UICamera.currentCamera.ScreenPointToRay(mouseOrTouch.pos);
            Vector3 activeRegionPositionOffsetedToContainerPosition = transform.TransformPoint(this.internalCoords.activeRegionPosition);

            Plane p = new Plane(new Vector3(0f, 0f, -1.0f), activeRegionPositionOffsetedToContainerPosition);
            Vector3 raycastHitPosition = new Vector3();
            float distance = 0.0f; 
            
            if (p.Raycast(rayHit, out distance))
            {                 
                raycastHitPosition = rayHit.GetPoint(distance);
            }

            // Two views of the same hit: camera-local x and y for drag distances and offsets,
            // container-local for the region test.
            Vector2 planeHitPosition = ConvertToVector2(UICamera.currentCamera.transform.InverseTransformPoint(raycastHitPosition));
            Vector3 planeLocaleHitPosition = transform.InverseTransformPoint(raycastHitPosition);


            // Moves the region from parent space into container-local space by subtracting the
            // container's localPosition and dividing by its scale, rotation ignored. A region at
            // (0, 0) of 200 by 200 with the container at (50, 0) and scale 1 gives x -50, y -200,
            // width 200, height 200.
            Rect realMapDragDirectionRect = new Rect(
                  (this.internalCoords.activeRegionPosition.x - (gameObject.transform.localPosition.x)) / gameObject.transform.localScale.x,
                  (((this.internalCoords.activeRegionPosition.y - this.internalCoords.activeRegionHeight) - gameObject.transform.localPosition.y)) / gameObject.transform.localScale.y,
                  this.internalCoords.activeRegionWidth / gameObject.transform.localScale.x,
                  this.internalCoords.activeRegionHeight / gameObject.transform.localScale.y);

            this.UpdateDebugCube();
            this.UpdateDebugClickPosition(planeLocaleHitPosition);




            bool clickInsideClickArea = realMapDragDirectionRect.Contains(new Vector2(planeLocaleHitPosition.x, planeLocaleHitPosition.y));

            // Being outside the region matters only before a press; once pressed, moves and the
            // release are tracked anywhere.
            if (clickInsideClickArea == false && isPressed == false)
            {
                return;
            }



            if (downPress == true)
            {
                // Casts along the pointer through the camera's whole clip range and culling mask;
                // a hit on any listed collider ends the call before isPressed is set.
                if (this.blockingOverlappingColliders.Count > 0)
                {
                    rayHit = UICamera.currentCamera.ScreenPointToRay(new Vector3(mouseOrTouch.pos.x, mouseOrTouch.pos.y, 0));
                    distance = UICamera.currentCamera.farClipPlane - UICamera.currentCamera.nearClipPlane;
                    int mask = UICamera.currentCamera.cullingMask;

                    RaycastHit[] raycasts = Physics.RaycastAll(rayHit, distance, mask);

                    foreach (RaycastHit r in raycasts)
                    {
                        if (this.blockingOverlappingColliders.Contains(r.collider) == true)
                        {
                            return;
                        }
                    }
                }

                // Every accepted press starts as a click and stays one unless movement passes the
                // tolerance.
                isPressed = true;
                state = ClickAndDragState.CLICK_OBJECT;
                initalDownPosition = planeHitPosition;
                initalDownGameObject = mouseOrTouch.current;

                if (initalDownGameObject != null || objectClickEventsWithNullParameter == true)
                {
                    if (onObjectClickStart != null)
                    {
                        onObjectClickStart(initalDownGameObject);
                    }
                }

            }
            else if (upPress == true)
            {
                // Click complete fires only when no drag took over, because starting a drag moves
                // the state away from CLICK_OBJECT.
                if (state == ClickAndDragState.CLICK_OBJECT)
                {
                    if (initalDownGameObject != null || objectClickEventsWithNullParameter == true)
                    {
                        if (onObjectClickComplete != null)
                        {
                            onObjectClickComplete(initalDownGameObject);
                        }
                    }
                }

                initalDownGameObject = null;

                Vector3 currentContainerPos = gameObject.transform.localPosition;
                // A horizontal drag released outside containerMinX to containerMaxX tweens to the
                // nearer bound over 0.5 s and reports x when the tween ends; inside the range it
                // reports at once. With a minimum of -300 and a release at x = -350, the target is
                // -300.
                if (state == ClickAndDragState.HORIZONTAL_CONTAINER_DRAG && horizontalContainerDraggingEnabled == true)
                {
                    if (gameObject.transform.localPosition.x < internalCoords.containerMinX)
                    {
                        currentContainerPos.x = internalCoords.containerMinX;
                        Holoville.HOTween.HOTween.To(gameObject.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", currentContainerPos).Ease(Holoville.HOTween.EaseType.EaseInCubic).OnComplete(DispatchEventOnContainerHorizontalDragComplete));
                    }
                    else
                        if (gameObject.transform.localPosition.x > internalCoords.containerMaxX)
                        {
                            currentContainerPos.x = internalCoords.containerMaxX;
                            Holoville.HOTween.HOTween.To(gameObject.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", currentContainerPos).Ease(Holoville.HOTween.EaseType.EaseInCubic).OnComplete(DispatchEventOnContainerHorizontalDragComplete));
                        }
                        else
                        {
                            DispatchEventOnContainerHorizontalDragComplete();
                        }
                }


                // Same clamping for vertical drags, but the completion delegate fires right away
                // with the target y, before any tween ends.
                if (state == ClickAndDragState.VERTICAL_CONTAINER_DRAG && verticalContainerDraggingEnabled == true)
                {

                    if (gameObject.transform.localPosition.y < internalCoords.containerMinY)
                    {
                        currentContainerPos.y = internalCoords.containerMinY;
                        Holoville.HOTween.HOTween.To(gameObject.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", currentContainerPos).Ease(Holoville.HOTween.EaseType.EaseInCubic));
                    }
                    else
                        if (gameObject.transform.localPosition.y > internalCoords.containerMaxY)
                        {
                            currentContainerPos.y = internalCoords.containerMaxY;

                            Holoville.HOTween.HOTween.To(gameObject.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", currentContainerPos).Ease(Holoville.HOTween.EaseType.EaseInCubic));

                        }

                    if (onContainerVerticalDragComplete != null)
                    {
                        onContainerVerticalDragComplete(currentContainerPos.y);
                    }
                }


                // Reports the object's final position, pointer plus dragObjectOffset, for a
                // vertical object drag.
                if (state == ClickAndDragState.VERTIAL_OBJECT_DRAG)
                {
                    if (onObjectVerticalDragComplete != null)
                    {
                        Vector2 posOffseted = new Vector2(dragObjectOffset.x + planeHitPosition.x, dragObjectOffset.y + planeHitPosition.y);
                        onObjectVerticalDragComplete(draggedObject, ConvertToVector2(posOffseted));
                    }
                }



                // Release always returns to NONE, whatever the state was.
                isPressed = false;
                state = ClickAndDragState.NONE;
                draggedObject = null;
            }
            else
            {
                // A click turns into a drag at most once, checked in this order: horizontal
                // container, vertical container, vertical object. The object drag also needs an
                // object under the initial press. Each cancels the click before announcing its
                // drag start.
                if (state == ClickAndDragState.CLICK_OBJECT)
                {
                    // Signed distances from the press point in camera-local units.
                    float x = planeHitPosition.x - initalDownPosition.x;
                    float y = planeHitPosition.y - initalDownPosition.y;

                    if (horizontalContainerDraggingEnabled == true && Mathf.Abs(x) > dragActivationTolerance)
                    {
                        state = ClickAndDragState.HORIZONTAL_CONTAINER_DRAG;
                        dragContainerOffsetX = gameObject.transform.localPosition.x - planeHitPosition.x;

                        if (initalDownGameObject != null || objectClickEventsWithNullParameter == true)
                        {
                            if (this.onObjectClickCancel != null)
                            {
                                this.onObjectClickCancel(initalDownGameObject);
                            }
                        }

                        if (this.onContainerHorizontalDragStart != null && horizontalContainerDraggingEnabled == true)
                        {
                            this.onContainerHorizontalDragStart(gameObject.transform.localPosition.x);
                        }

                        initalDownGameObject = null;
                    }
                    else
                        if (verticalContainerDraggingEnabled == true && Mathf.Abs(y) > dragActivationTolerance)
                        {

                            state = ClickAndDragState.VERTICAL_CONTAINER_DRAG;
                            dragContainerOffsetY = gameObject.transform.localPosition.y - planeHitPosition.y;


                            if (initalDownGameObject != null || objectClickEventsWithNullParameter == true)
                            {
                                if (this.onObjectClickCancel != null)
                                {
                                    this.onObjectClickCancel(initalDownGameObject);
                                }
                            }

                            if (this.onContainerVerticalDragStart != null && verticalContainerDraggingEnabled == true)
                            {
                                this.onContainerVerticalDragStart(gameObject.transform.localPosition.y);
                            }

                            initalDownGameObject = null;
                        }
                        else
                            if ((verticalObjectDraggingEnabled == true) && (Mathf.Abs(y) > dragActivationTolerance) && (initalDownGameObject != null))
                            {
                                state = ClickAndDragState.VERTIAL_OBJECT_DRAG;
                                draggedObject = initalDownGameObject;

                                // Object position in camera-local space, the same space as
                                // planeHitPosition, so the offset and later reported positions
                                // line up.
                                Vector3 tmpCurrentGameobjectWorldPosition = UICamera.currentCamera.transform.InverseTransformPoint(this.draggedObject.transform.position);
                                dragObjectOffset = new Vector2(tmpCurrentGameobjectWorldPosition.x - planeHitPosition.x, tmpCurrentGameobjectWorldPosition.y - planeHitPosition.y);



                                if (initalDownGameObject != null || objectClickEventsWithNullParameter == true)
                                {
                                    if (this.onObjectClickCancel != null)
                                    {
                                        this.onObjectClickCancel(initalDownGameObject);
                                    }
                                }

                                initalDownGameObject = null;

                                if (this.onObjectVerticalDragStart != null)
                                {
                                    this.onObjectVerticalDragStart(this.draggedObject, ConvertToVector2(tmpCurrentGameobjectWorldPosition));
                                }

                            }
                }

                // Also runs on the frame the drag starts, so the container follows the pointer at
                // once.
                if (state == ClickAndDragState.HORIZONTAL_CONTAINER_DRAG && horizontalContainerDraggingEnabled == true)
                {

                    Vector3 currentContainerPos = gameObject.transform.localPosition;
                    currentContainerPos.x = dragContainerOffsetX + planeHitPosition.x;
                    gameObject.transform.localPosition = currentContainerPos;

                    if (onContainerHorizontalDragPositionChange != null)
                    {
                        onContainerHorizontalDragPositionChange(currentContainerPos.x);
                    }
                }

                if (state == ClickAndDragState.VERTICAL_CONTAINER_DRAG && verticalContainerDraggingEnabled == true)
                {

                    Vector3 currentContainerPos = gameObject.transform.localPosition;
                    currentContainerPos.y = dragContainerOffsetY + planeHitPosition.y;
                    gameObject.transform.localPosition = currentContainerPos;

                    if (onContainerVerticalDragPositionChange != null)
                    {
                        onContainerVerticalDragPositionChange(currentContainerPos.y);
                    }
                }

                // Listeners receive pointer plus offset for the dragged object on every move.
                if (state == ClickAndDragState.VERTIAL_OBJECT_DRAG)
                {

                    if (onObjectVerticalDragPositionChange != null)
                    {
                        Vector2 posOffseted = new Vector2(dragObjectOffset.x + planeHitPosition.x, dragObjectOffset.y + planeHitPosition.y);
                        onObjectVerticalDragPositionChange(draggedObject, ConvertToVector2(posOffseted));
                    }
                }
            }
        }

    }
}
