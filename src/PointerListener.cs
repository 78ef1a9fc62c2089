/*
 * Tracks whether a pointer is held down on this object: OnPointerDown sets the flag and
 * OnPointerUp clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerListener : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{

    private bool _pressed;

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressed = false;
    }

    private void Update()
    {
        if (!_pressed)
        {
            return;
        }
    }
}
