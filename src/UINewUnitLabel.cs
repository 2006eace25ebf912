using UnityEngine;

public class UINewUnitLabel : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
        // Update stops once this object is inactive, so reactivating it has to come from
        // elsewhere.
        gameObject.SetActive(UIManager.instance.ShowNewUnit);
	}
}
