// Replacement of NGUI: the UI event camera; selectedObject is what the last touch hit (set by the host or a test).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject { get; set; }

    static UICamera()
    {
        PlayerLoop.OnReset += () => selectedObject = null;
    }
}
