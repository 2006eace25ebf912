using UnityEngine;

/// <summary>
/// Depth by height for scenery such as the base's walls: each frame, after things have moved,
/// the world z is set to the world y, so lower objects draw in front (as GActor.SyncZ does for
/// actors). Scale is left to the owner.
/// </summary>
public class SyncZ : MonoBehaviour
{
    void LateUpdate()
    {
        Vector3 pos = transform.position;
        pos.z = pos.y;
        transform.position = pos;
    }
}
