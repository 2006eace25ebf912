/*
 * Exposes two public Slider fields, hp and wk, and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITitle : MonoBehaviour
{
    public Slider hp;
    public Slider wk;
}
