using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's art tables: unit preview models (by unit id - 1), item icons (by item id - 1),
/// achievement icons (by achievement id), tournament portraits, the player's unit heads, dialog
/// heads, town building icons (by building id - 1) and battle effects (by effect id).
/// </summary>
public class GSpritesData : MonoBehaviour
{
    public static GSpritesData instance;

    public GameObject[] units;
    public Sprite[] itemIcons;
    public Sprite[] cjIcons;
    public Sprite[] matchRoles;
    public Sprite[] matchOurHeads;
    public Sprite[] paopaoHead;
    public Sprite[] TownBuilds;
    public GameObject[] effs;

    /// <summary>
    /// Effects that last until their owner removes them (9, the poison cloud on a unit); every
    /// other effect plays once and is gone after effLife seconds.
    /// </summary>
    public List<int> loopEffs = new List<int> { 9 };
    public float effLife = 1f;

    void Awake()
    {
        instance = this;
    }

    public static GameObject CreateEff(int effId, Transform parent, Vector3 localPos)
    {
        GameObject eff = Instantiate(instance.effs[effId], parent);
        eff.transform.localPosition = localPos;
        if (!instance.loopEffs.Contains(effId))
        {
            Destroy(eff, instance.effLife);
        }
        return eff;
    }
}
