/*
 * Singleton mapping job ids to prefabs through the parallel lists Ids and Units. Start must run
 * before lookup; unknown jobs log an error and return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class GActorDict : MonoBehaviour {

    public static GActorDict instance;
    public List<int> Ids;
    public List<GameObject> Units;

	void Start () {
        instance = this;
	}
	
    public static GameObject GetPrefabByJob(职业 job)
    {
        for (int i = 0; i < instance.Ids.Count; i++)
        {
            if (instance.Ids[i] == (int)job) return instance.Units[i];
        }
        Debug.LogError("找不到职业为: " + job + " 的预制体");
        return null;
    }
}
