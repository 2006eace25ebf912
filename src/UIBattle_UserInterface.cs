/*
 * Relays the battle HUD's buttons, joystick and shoot gesture to delegates set from outside, and
 * makes the camera follow the controlled unit. InitUserInterface hides the action buttons, clears
 * the button delegates, routes the touch receiver's moves to moveFunc and turns map dragging off.
 * CloseUserInterface clears the delegates again, clears GBattle's userControlUnit, turns dragging
 * back on and tells the old unit to close. The attack and mine buttons can be held: their touch
 * handlers set flags, and Update turns those flags into a click every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIBattle_UserInterface : MonoBehaviour
{
    public Button btnClose;

    public Button btnAtk;
    public Button btnMine;
    public Button btnBlock;
    public Button btnJump;
    public Button btnSummon;
    public Button btnThrowSpear;
    public GameObject btnShootArrow;

    public Button btnShutdown;

    public Action btnAtkOnClick;
    public Action btnMineOnClick;
    public Action btnJumpOnClick;
    public Action btnThrowSpearOnClick;

    public Action<bool> btnBlockTouch;
    public Action btnShotOnClick;
    public Action btnSummonOnClick;
    public Action btnShutdownOnClick;

    public ImageTouchReciver itr;
    public Action<Vector3, bool> moveFunc;
    /// <summary>
    /// Neither InitUserInterface nor CloseUserInterface sets or clears this, so it keeps its
    /// earlier value. It receives the angle in degrees, the drag length, and whether the touch was
    /// released.
    /// </summary>
    public Action<float, float, bool> shootFunc;

    GUnit unit;

    public Action onUpdateInterface;

    /// <summary>
    /// While the attack button is held, Update calls BtnAtk_OnClick every frame, so the attack
    /// delegate repeats for as long as the touch lasts.
    /// </summary>
    public bool onAttack;
    public bool onMine;

    public void InitUserInterface(GUnit who, Action<Vector3, bool> moveFunc)
    {
        unit = who;

        btnAtk.gameObject.SetActive(false);
        btnMine.gameObject.SetActive(false);
        btnBlock.gameObject.SetActive(false);
        btnJump.gameObject.SetActive(false);
        btnSummon.gameObject.SetActive(false);
        btnThrowSpear.gameObject.SetActive(false);
        btnShutdown.gameObject.SetActive(false);
        btnShootArrow.SetActive(false);

        btnAtkOnClick = null;
        btnMineOnClick = null;
        btnJumpOnClick = null;
        btnThrowSpearOnClick = null;
        btnBlockTouch = null;
        btnShotOnClick = null;
        btnSummonOnClick = null;
        btnShutdownOnClick = null;

        this.gameObject.SetActive(true);

        this.moveFunc = moveFunc;
        // The touch receiver calls this class's OnTouchMove rather than moveFunc directly, so the
        // null check there covers an unset moveFunc.
        itr.moveFunc = OnTouchMove;
        onAttack = false;

        MapPinch.允许拖动 = false;
    }

    public void OnShoot(float arc, float power, bool isShoot)
    {
        if (shootFunc != null)
        {
            shootFunc(arc, power, isShoot);
        }
    }

    public void OnTouchMove(Vector3 dir, bool stand)
    {
        if (moveFunc != null)
        {
            moveFunc(dir, stand);
        }
    }

    public void BtnAtk_OnClick()
    {
        if (this.btnAtkOnClick != null)
        {
            btnAtkOnClick();
        }
    }

    public void BtnAtk_Touch(bool touchDown)
    {
        onAttack = touchDown;
    }

    public void BtnBlock_Touch(bool touchDown)
    {
        if (this.btnBlockTouch != null)
        {
            btnBlockTouch(touchDown);
        }
    }

    public void BtnJump_OnClick()
    {
        if (this.btnJumpOnClick != null)
        {
            btnJumpOnClick();
        }
    }

    public void BtnMine_Touch(bool touchDown)
    {
        onMine = touchDown;
    }

    public void BtnMine_OnClick()
    {
        if (this.btnMineOnClick != null)
        {
            btnMineOnClick();
        }
    }

    public void BtnSummon_OnClick()
    {
        if (this.btnSummonOnClick != null)
        {
            btnSummonOnClick();
        }
    }

    public void BtnShot_OnClick()
    {
        if (this.btnShotOnClick != null)
        {
            btnShotOnClick();
        }
    }

    public void BtnShutdown_OnClick()
    {
        if (this.btnShutdownOnClick != null)
        {
            btnShutdownOnClick();
        }
    }

    public void BtnThrowSpear_OnClick()
    {
        if (this.btnThrowSpearOnClick != null)
        {
            btnThrowSpearOnClick();
        }
    }

    public void CloseUserInterface()
    {
        // The unit is read before the field is cleared below, so the unit's own CloseUserInterface
        // can still be called at the end.
        var u = GBattle.instance.userControlUnit;

        this.gameObject.SetActive(false);
        onUpdateInterface = null;
        btnAtkOnClick = null;
        btnMineOnClick = null;
        btnJumpOnClick = null;
        btnThrowSpearOnClick = null;
        btnBlockTouch = null;
        btnShotOnClick = null;
        btnSummonOnClick = null;
        btnShutdownOnClick = null;
        GBattle.instance.userControlUnit = null;
        MapPinch.允许拖动 = true;
        onAttack = false;
        onMine = false;

        if (u != null)
        {
            u.CloseUserInterface();
        }
    }

    public void Update()
    {
        if (onUpdateInterface != null)
        {
            onUpdateInterface();
        }

        // GBattle.instance.userControlUnit must be set while this HUD updates. The camera keeps
        // its y and z and moves 10% of the way toward the unit's x each frame. Its x is clamped to
        // 3 units inside the scene width on each side: with sceneWidth 20 and the unit at x 25,
        // the target x is 17.
        var newPos = Camera.main.transform.position;
        newPos.x = GBattle.instance.userControlUnit.transform.position.x;
        newPos.x = Mathf.Clamp(newPos.x, -GBattle.instance.gd.sceneWidth + 3, GBattle.instance.gd.sceneWidth - 3);
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, newPos, 0.1f);

        if (onAttack)
        {
            BtnAtk_OnClick();
        }

        if (onMine)
        {
            BtnMine_OnClick();
        }
    }
}
