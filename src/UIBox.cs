/*
 * Declares a component whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class UIBox : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
