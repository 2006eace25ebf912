/*
 * Fades in a received item's name and icon and refreshes the owning UIBattle; Hide fades out
 * before deactivating the view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBattle_ViewReciveItem : MonoBehaviour
{
    public CanvasGroup cg;
    public Image icon;
    public Text txtItem;
    public GameObject btn;
    public UIBattle owner;

    public void Show(int itemId)
    {
        cg.alpha = 0;
        cg.DOFade(1, 0.2f);
        var itemName = MainData.allSeeds.items[itemId].name;
        // Icons are indexed one below the item id, so item 1 uses itemIcons[0].
        icon.sprite = GSpritesData.instance.itemIcons[itemId - 1];
        txtItem.text = itemName;
        gameObject.SetActive(true);
        btn.SetActive(true);
        owner.UpdateView();
    }
    public void Hide()
    {
        btn.SetActive(false);
        cg.DOFade(0, 0.2f).OnComplete(()=> 
        {
            gameObject.SetActive(false);
        });
    }
}
