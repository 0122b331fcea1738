/*
 * Turns the object to face along the camera-to-object direction. Start aligns it with the main
 * camera's forward axis, and every LateUpdate aims it again, in edit mode too because of
 * ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardSetting : MonoBehaviour {
    public int mode = 0;

    private Vector3 vTargetDir;
    private Quaternion vTargetRot;

	// Use this for initialization
	void Start () {
        vTargetDir = Vector3.zero;
        vTargetDir = Camera.main.transform.forward;
        vTargetRot = Quaternion.LookRotation(vTargetDir);
        this.transform.rotation = vTargetRot;
    }
	
	// Update is called once per frame
	void LateUpdate () {
        Vector3 vCameraToObject = this.transform.position - Camera.main.transform.position;
        vTargetRot = Quaternion.LookRotation(vCameraToObject.normalized);
        this.transform.rotation = vTargetRot;

    }
}
