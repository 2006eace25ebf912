/*
 * Base for UI panels: Show activates the GameObject and CloseUI destroys it, both overridable.
 */
using UnityEngine;

public class UIBase : MonoBehaviour {
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void CloseUI()
    {
        Destroy(gameObject);
    }
}
