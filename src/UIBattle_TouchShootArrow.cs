/*
 * Turns a press, drag and release over this element into an aim line and shot calls. OnMouseDown
 * anchors the line image at the press point. OnMouseDrag stretches and turns the line toward the
 * pointer and reports a preview shot. OnMouseUp hides the line and reports the final shot. Points
 * come from GetMousePos in this RectTransform's local space, and the parent UIBattle_UserInterface
 * receives angle and distance through OnShoot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattle_TouchShootArrow : MonoBehaviour
{
    public Image imgLine;

    Vector2 downPos;
    Vector2 movePos;

    UIBattle_UserInterface ui;

    /// <summary>
    /// Reused size buffer: y holds the line thickness of 10 and x holds the drag length.
    /// </summary>
    Vector2 lineSize = Vector2.one;

    public void OnMouseDown()
    {
        if (ui == null)
        {
            ui = GetComponentInParent<UIBattle_UserInterface>();
        }

        downPos = GetMousePos();
        movePos = downPos;
        imgLine.transform.localPosition = downPos;
        lineSize.x = 0;
        lineSize.y = 10;
        imgLine.rectTransform.sizeDelta = lineSize;
        imgLine.gameObject.SetActive(true);
    }

    public void OnMouseDrag()
    {
        if (ui == null)
        {
            ui = GetComponentInParent<UIBattle_UserInterface>();
        }

        movePos = GetMousePos();
        lineSize.x = Vector2.Distance(downPos, movePos);
        imgLine.rectTransform.sizeDelta = lineSize;

        // Vector2.Angle only returns 0 to 180, so a drag below the press point is mirrored:
        // dragging straight down gives 90, then 360 - 90 = 270.
        var angle = Vector2.Angle(Vector2.right, movePos - downPos);
        if (movePos.y < downPos.y)
        {
            angle = 360 - angle;
        }
        imgLine.rectTransform.localRotation = Quaternion.Euler(0, 0, angle);

        var distance = Vector2.Distance(movePos, downPos);

        ui.OnShoot(angle, distance, false);
    }

    public void OnMouseUp()
    {
        if (ui == null)
        {
            ui = GetComponentInParent<UIBattle_UserInterface>();
        }

        imgLine.gameObject.SetActive(false);
        var angle = Vector2.Angle(Vector2.right, movePos - downPos);
        if (movePos.y < downPos.y)
        {
            angle = 360 - angle;
        }

        var distance = Vector2.Distance(movePos, downPos);

        ui.OnShoot(angle, distance, true);
    }

    public Vector2 GetMousePos()
    {
        Vector2 pos;
        RectTransform rect = transform as RectTransform;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            rect, Input.mousePosition, Camera.main, out pos);
        return pos;
    }
}
