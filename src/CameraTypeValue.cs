/*
 * Component that tags a game object with a CameraType value.
 */
using UnityEngine;

public class CameraTypeValue : MonoBehaviour
{
    public CameraType cameraType;

    private void Start()
    {

    }
}
