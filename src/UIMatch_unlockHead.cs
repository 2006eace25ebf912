/*
 * Keeps the index passed to SetData; SelectItem has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch_unlockHead : MonoBehaviour
{
    int selIndex;
    public void SetData(int i)
    {
        this.selIndex = i;
    }
    public void SelectItem()
    {
    }
}
