using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick: reports the touch offset from its centre divided by radius, clamped to length
/// 1, so each axis runs from -1 to 1.
/// </summary>
public class UIJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler
{
    public float radius = 100f;

    public event Action<Vector2> OnJoystickStart;
    public event Action<Vector2> OnJoystickMove;
    public event Action<Vector2> OnJoystickEnd;

    private bool isPressed;
    private Vector2 value;

    Vector2 GetValue(PointerEventData eventData)
    {
        Vector2 offset = (eventData.position - (Vector2)transform.position) / radius;
        value = offset.magnitude > 1f ? offset.normalized : offset;
        return value;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        if (OnJoystickStart != null)
        {
            OnJoystickStart(GetValue(eventData));
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        GetValue(eventData);
    }

    // A held stick reports every frame, so movement resumes once the game accepts input.
    void Update()
    {
        if (isPressed && OnJoystickMove != null)
        {
            OnJoystickMove(value);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnEndDrag(eventData);
    }

    /// <summary>
    /// Also called with null by GameController.StopJoystickMovement; the stick ends once per press.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (isPressed)
        {
            isPressed = false;
            if (OnJoystickEnd != null)
            {
                OnJoystickEnd(Vector2.zero);
            }
        }
    }
}
