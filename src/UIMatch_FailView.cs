/*
 * Passes the fail screen's two actions, giving up or paying to continue, to the UIMatch set in
 * UpdateView.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch_FailView : MonoBehaviour
{
    private UIMatch owner;

    public void UpdateView(UIMatch owner)
    {
        this.owner = owner;
    }

    public void DeleteData()
    {
        owner.DeleteDataOK();
    }

    public void ContinueGame()
    {
        owner.RMBForContinue();
    }
}
