using System;
using UnityEngine;

/// <summary>
/// The move pad of a unit under the player's control. While it is held, every frame it calls
/// moveFunc with the unit direction of the drag from the press point (nothing while the finger
/// rests on that point); on release it calls moveFunc(zero, true) so the unit stands.
/// </summary>
public class ImageTouchReciver : MonoBehaviour
{
    public Action<Vector3, bool> moveFunc;

    Vector2 downPos;
    Vector3 dir;
    bool holding;

    public void OnMouseDown()
    {
        downPos = GetMousePos();
        dir = Vector3.zero;
        holding = true;
    }

    public void OnMouseDrag()
    {
        Vector2 drag = GetMousePos() - downPos;
        Drag(drag.x, drag.y);
    }

    /// <summary>
    /// A drag of (x, y) from the press point, in this pad's local units.
    /// </summary>
    public void Drag(float x, float y)
    {
        holding = true;
        dir = new Vector2(x, y).normalized;
    }

    public void OnMouseUp()
    {
        holding = false;
        dir = Vector3.zero;
        if (moveFunc != null)
        {
            moveFunc(Vector3.zero, true);
        }
    }

    void OnDisable()
    {
        holding = false;
        dir = Vector3.zero;
    }

    void Update()
    {
        if (holding && dir != Vector3.zero && moveFunc != null)
        {
            moveFunc(dir, false);
        }
    }

    Vector2 GetMousePos()
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            transform as RectTransform, Input.mousePosition, Camera.main, out pos);
        return pos;
    }
}
