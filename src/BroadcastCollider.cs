/*
 * Tracks the input phases an object with a collider goes through, fires a per-phase event plus the
 * combined Input event for each, and can drag the object toward a pointer. An outside caller
 * drives it: SetInputType claims the object for mouse or touch, AddInputPhase records phases and
 * raises events, OnDragInput feeds screen points, and ClearObject releases it. The phase list and
 * inputType are the shared state, and the most recent phase decides whether the device may switch
 * or the object may be cleared. Dragging moves the Rigidbody in FixedUpdate when there is one,
 * otherwise the transform in Update.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BroadcastCollider : MonoBehaviour
{
    // Delegate
    public delegate void InputBeganEventHandler();
    public delegate void InputEndedEventHandler();

    public delegate void InputFocusOnEventHandler();
    public delegate void InputFocusOffEventHandler();

    public delegate void FocusOnEventHandler();
    public delegate void FocusOffEventHandler();

    public delegate void DragInputEventHandler(Vector3 position);

    /// <summary>
    /// Carries both the phase and the sender, so one subscriber can handle every phase for many
    /// colliders.
    /// </summary>
    public delegate void InputEventHandler(InputPhase inputPhase, BroadcastCollider broadcastCollider);

    /// <summary>
    /// Set by OnDragInput when InsideDrag is true and reset only by ClearObject; while it is true,
    /// Update or FixedUpdate keeps pulling the object toward expectedPosition.
    /// </summary>
    private bool dragging = false;
    /// <summary>
    /// Holds the Rigidbody's freezeRotation value saved in OnInputBegan, so OnInputEnded can put it
    /// back.
    /// </summary>
    private bool rigidbodyRotationFlag = false;
    /// <summary>
    /// Smoothed per-step displacement carried from one FixedUpdate to the next, so the Rigidbody
    /// eases in and out instead of jumping.
    /// </summary>
    private Vector3 movePosition = Vector3.zero;
    [System.NonSerialized]
    public int fingerId = -1;
    [System.NonSerialized]
    public bool isDoubleClick = false;

    /// <summary>
    /// When false, FocusOn and FocusOff are still recorded by AddInputPhase but raise no event.
    /// </summary>
    public bool NoInputFocus = true;//InputFocus need last InputBegan
    public bool InputFocus = true;//NoInputFocus need FocusOn
    /// <summary>
    /// When true the component moves itself while dragging; when false, drag points are only
    /// converted to world space and passed to DragInput.
    /// </summary>
    public bool InsideDrag = true;
    /// <summary>
    /// Multiplied by the frame or fixed step to get the Lerp fraction: 10 with a 0.02 fixed step
    /// closes 20% of the gap each step.
    /// </summary>
    public float DragSpeed = 10.0f;
    /// <summary>
    /// Only affects the rotation freezing in OnInputBegan and OnInputEnded, and only together with
    /// InsideDrag and a Rigidbody.
    /// </summary>
    public bool Drag = false;
    public bool RigidbodyFreezeRotation = true;
    
    /// <summary>
    /// None means no device currently owns this object.
    /// </summary>
    private InputType inputType = InputType.None;
    private Vector3 mousePosition = Vector3.zero;
    public int ID = 0;
    /// <summary>
    /// Its z holds the collider's screen depth from the start of the drag, and every later pointer
    /// point is unprojected at that depth.
    /// </summary>
    private Vector3 colliderScreenPosition = Vector3.zero;
    /// <summary>
    /// The grab offset between the object's position and the pointer's world point, so the object
    /// keeps its offset instead of snapping its centre to the pointer.
    /// </summary>
    private Vector3 colliderScreenOffset = Vector3.zero;
    private Vector3 pointerScreenPosition = Vector3.zero;
    private Vector3 expectedPosition = Vector3.zero;

    // List
    private System.Collections.Generic.List<InputPhase> inputPhaseList = new System.Collections.Generic.List<InputPhase>();
    
    // Event
    public event InputBeganEventHandler InputBegan;
    public event InputEndedEventHandler InputEnded;
    public event InputFocusOnEventHandler InputFocusOn;
    public event InputFocusOffEventHandler InputFocusOff;
    public event FocusOnEventHandler FocusOn;
    public event FocusOffEventHandler FocusOff;
    public event DragInputEventHandler DragInput;
    public event InputEventHandler Input;

    // Basic Callbacks
    void Start()
    {
        
    }

    // Public Methods
    public void EnableColliders(bool state)
    {
        if(collider != null)
        {
            collider.enabled = state;
        }

        if (collider2D != null)
        {
            collider2D.enabled = state;
        }
    }

    /// <summary>
    /// Reports the 3D collider when present, otherwise the 2D one, and false when there is neither.
    /// </summary>
    public bool IsEnabled()
    {
        if (collider != null)
        {
            return collider.enabled;
        }

        if (collider2D != null)
        {
            return collider2D.enabled;
        }

        return false;
    }

    public InputType GetInputType()
    {
        return inputType;
    }

    /// <summary>
    /// Refuses to switch between mouse and touch while the most recent phase is InputBegan or
    /// InputFocusOn. For example, a mouse claim during a held touch returns false and leaves Touch
    /// in place. Any other change is accepted, including the same type again. Once a type is set,
    /// it reads the last phase, so at least one phase must have been recorded.
    /// </summary>
    public bool SetInputType(InputType type)
    {
        if(inputType != InputType.None)
        {
            if(type == InputType.Mouse && inputType == InputType.Touch &&
               (inputPhaseList[inputPhaseList.Count - 1] == InputPhase.InputBegan || inputPhaseList[inputPhaseList.Count - 1] == InputPhase.InputFocusOn))
            {
                return false;
            }
            else if(type == InputType.Touch && inputType == InputType.Mouse&&
                    (inputPhaseList[inputPhaseList.Count - 1] == InputPhase.InputBegan || inputPhaseList[inputPhaseList.Count - 1] == InputPhase.InputFocusOn))
            {
                return false;
            }
        }

        inputType = type;
        return true;
    }
    
    public void AddInputPhase(InputPhase phase, bool sendInfo)
    {
        // Removing before adding moves a repeated phase to the end, so the list stays
        // duplicate-free and ordered by recency.
        if(inputPhaseList.Contains(phase))
        {
            inputPhaseList.Remove(phase);
        }

        inputPhaseList.Add(phase);
        // With sendInfo false the phase is recorded silently.
        if (!sendInfo)
            return;

        switch (phase)
        {
            case InputPhase.InputBegan:
                OnInputBegan();
                break;

            case InputPhase.InputEnded:
                OnInputEnded();
                break;

            case InputPhase.InputFocusOn:
                OnInputFocusOn();
                break;

            case InputPhase.InputFocusOff:
                OnInputFocusOff();
                break;

            case InputPhase.FocusOn:
                if (!NoInputFocus)
                    return;
                OnFocusOn();
                break;

            case InputPhase.FocusOff:
                if (!NoInputFocus)
                    return;
                OnFocusOff();
                break;
        }
    }

    public bool FindInputPhase(InputPhase phase)
    {
        return inputPhaseList.Contains(phase);
    }

    /// <summary>
    /// Resets only for the matching device, and only when the last phase is not a held one
    /// (InputBegan or InputFocusOn); with an empty list the type stays set.
    /// </summary>
    public void ClearObject(InputType type)
    {
        if (inputType == type)
        {
            if (inputPhaseList.Count > 0)
            {
                if (inputPhaseList[inputPhaseList.Count - 1] != InputPhase.InputBegan && inputPhaseList[inputPhaseList.Count - 1] != InputPhase.InputFocusOn)
                {
                    inputType = InputType.None;
                    inputPhaseList.Clear();
                    dragging = false;
                }
            }
        }
    }

    public void OnDragInput(Vector3 point)
    {
        if (InsideDrag)
        {
            // At drag start, the collider's screen point gets the pointer's x and y, and the
            // offset is measured in world space. With the object at (0,0,5) and the pointer
            // unprojecting to (1,0,5), the offset is (-1,0,0); a later pointer at (3,0,5) then
            // gives an expected position of (2,0,5).
            if (!dragging)
            {//Drag Begin
                colliderScreenPosition = Camera.main.WorldToScreenPoint(transform.position);
                colliderScreenPosition.x = point.x;
                colliderScreenPosition.y = point.y;

                colliderScreenOffset = transform.position - Camera.main.ScreenToWorldPoint(colliderScreenPosition);
            }

            pointerScreenPosition = point;
            // Replaces the pointer's z with the stored collider depth, so ScreenToWorldPoint lands
            // on the object's plane.
            pointerScreenPosition.z = colliderScreenPosition.z;

            expectedPosition = Camera.main.ScreenToWorldPoint(pointerScreenPosition) + colliderScreenOffset;

            dragging = true;
        }
        else if (DragInput != null)
        {
            // Here the point's own z is used as the depth.
            DragInput(Camera.main.ScreenToWorldPoint(point));
        }
    }

    // FixedUpdate is called at a fixed interval and is independent of frame rate. Put physics code here.
    void FixedUpdate()
    {
        if (dragging && rigidbody != null)
        {
            // Eases the step toward the remaining distance, then adds it through MovePosition, so
            // the body accelerates and slows smoothly.
            movePosition = Vector3.Lerp(movePosition, expectedPosition - transform.position, Time.fixedDeltaTime * DragSpeed);
            rigidbody.MovePosition(rigidbody.position + movePosition);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(dragging )
        {
            if (rigidbody != null)
            {
                // With a Rigidbody, FixedUpdate does the moving, so Update stays out of the way.
                return;
            }

            // Closes a fixed fraction of the gap each frame: a delta time of 0.016 at speed 10
            // covers 16%.
            transform.position = Vector3.Lerp(transform.position, expectedPosition, Time.deltaTime * DragSpeed);
        }
    }

    // Event
    public void OnInputBegan()
    {
        if(Drag && InsideDrag && rigidbody != null)
        {
            // Saves the current value before forcing freezeRotation, so the drag does not spin the
            // body and the value can be restored afterwards.
            rigidbodyRotationFlag = rigidbody.freezeRotation;
            if (RigidbodyFreezeRotation)
                rigidbody.freezeRotation = true;
        }

        // The phase-specific event fires before the combined Input event; each handler below
        // follows the same order.
        if (InputBegan != null)
        {
            InputBegan();
        }

        if (Input != null)
        {
            Input(InputPhase.InputBegan, this);
        }
    }

    public void OnInputEnded()
    {
        if (Drag && InsideDrag && rigidbody != null)
        {
            // Restores the value only when it was forced at InputBegan.
            if (RigidbodyFreezeRotation)
                rigidbody.freezeRotation = rigidbodyRotationFlag;
        }

        if (InputEnded != null)
        {
            InputEnded();
        }

        if (Input != null)
        {
            Input(InputPhase.InputEnded, this);
        }
    }

    public void OnInputFocusOn()
    {
        if (InputFocusOn != null)
        {
            InputFocusOn();
        }

        if (Input != null)
        {
            Input(InputPhase.InputFocusOn, this);
        }
    }

    public void OnInputFocusOff()
    {
        if (InputFocusOff != null)
        {
            InputFocusOff();
        }

        if (Input != null)
        {
            Input(InputPhase.InputFocusOff, this);
        }
    }

    public void OnFocusOn()
    {
        if (FocusOn != null)
        {
            FocusOn();
        }

        if (Input != null)
        {
            Input(InputPhase.FocusOn, this);
        }
    }

    public void OnFocusOff()
    {
        if (FocusOff != null)
        {
            FocusOff();
        }

        if (Input != null)
        {
            Input(InputPhase.FocusOff, this);
        }
    }
}
