using UnityEngine;


/// <summary>
/// 获取组件
/// </summary>
public static class TransformEx{

    #region 查找子类
    // 查找子物体
    public static Transform FindEx(this Transform t, string name,bool passActiveFalse = false)
    {
        // Direct children are searched first; after that the search goes depth-first through each
        // child.
        Transform ret = t.Find(name);
        if (ret != null)
        {
            // With passActiveFalse set, an inactive direct match returns null and the deeper
            // search is skipped.
            if (passActiveFalse && !ret.gameObject.activeSelf)
            {
                return null;
            }
            return ret;
        }

        foreach (Transform tChild in t)
        {
            if (passActiveFalse && !tChild.gameObject.activeSelf)
            {
                continue;
            }
            // The recursive call passes passActiveFalse on, so inactive objects are skipped at
            // every level.
            ret = FindEx(tChild, name, passActiveFalse);
            if (ret != null)
            {
                return ret;
            }
        }
        return null;
    }
	#endregion


}
