/*
 * Hosts the in-battle tutorial. Start attaches a Guide component chosen by mode and story scene.
 * This view gives that guide a dialog panel, a pointer arrow that follows a target, and pausing
 * through Time.timeScale. BtnPassGuide lets the player skip the guide through its PassGuide.
 * Update eases the arrow toward its target and tilts it according to which quadrant of its parent
 * it is in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattle_ViewGuide : MonoBehaviour
{
    public Text txtDialog;

    public GameObject arrow;

    public GameObject table;

    public GameObject guideMoveScreen;

    Guide curGuide;

    Transform arrowTarget;

    /// <summary>
    /// Adds the guide battle's guide in mode 引导, a scene guide in story mode on scenes 1 or 2;
    /// otherwise the component disables itself and Update never runs.
    /// </summary>
    void Start()
    {
        if (GBattle.instance.mode == MainData.GMode.引导)
        {
            curGuide = this.gameObject.AddComponent<GuideScene0>();
            return;
        }
        if (!NeedGuide())
        {
            this.enabled = false;
            return;
        }

        if (MainData.role.story.curSceneId == 1)
        {
            curGuide = this.gameObject.AddComponent<GuideScene1>();
        }
        else if (MainData.role.story.curSceneId == 2)
        {
            curGuide = this.gameObject.AddComponent<GuideScene2>();
        }
    }

    /// <summary>
    /// True only in story mode on scene 1 or 2; Start handles mode 引导 separately before calling
    /// this.
    /// </summary>
    public static bool NeedGuide()
    {
        if (GBattle.instance.mode != MainData.GMode.故事)
        {
            return false;
        }

        if (MainData.role.story.curSceneId != 1 && MainData.role.story.curSceneId != 2)
        {
            return false;
        }

        return true;
    }

    //直接通过引导
    public void BtnPassGuide()
    {
        curGuide.PassGuide();
        this.enabled = false;
        this.gameObject.SetActive(false);
    }

    public void ShowDialog(string txt)
    {
        table.SetActive(true);
        txtDialog.text = txt;
    }

    public void HideDialog()
    {
        table.SetActive(false);
    }

    public void LockTargetShowArrow(GameObject btn)
    {
        arrowTarget = btn.transform;
        arrow.transform.position = btn.transform.position;
        arrow.SetActive(true);
    }

    public void HideArrow()
    {
        arrow.SetActive(false);
        arrowTarget = null;
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
    }

    void Update()
    {
        if (arrow.activeSelf && arrowTarget != null)
        {
            // The arrow moves 10% of the remaining distance each frame, so it eases in rather than
            // jumping.
            arrow.transform.position = Vector3.Lerp(arrow.transform.position, arrowTarget.position, 0.1f);

            var hpos = arrow.transform.localPosition;

            // The quadrant of the arrow's local position picks the tilt: upper-left 45,
            // upper-right -45, lower-left -225, lower-right 225 degrees. A point on x = 0 counts
            // as right, and a point on y = 0 counts as lower.
            if (hpos.x < 0 && hpos.y > 0)
            {
                arrow.transform.rotation = Quaternion.Euler(0, 0, 45);
            }
            else if (hpos.x >= 0 && hpos.y > 0)
            {
                arrow.transform.rotation = Quaternion.Euler(0, 0, -45);
            }
            else if (hpos.x < 0 && hpos.y <= 0)
            {
                arrow.transform.rotation = Quaternion.Euler(0, 0, -225);
            }
            else
            {
                arrow.transform.rotation = Quaternion.Euler(0, 0, 225);
            }
        }
    }
}
