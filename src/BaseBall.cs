/*
 * Physics wrapper for a thrown ball. Awake takes the child Rigidbody and raises its angular
 * velocity limit to 50. Update adds an extra downward force every frame, and Force or
 * ForceAtPosition push the ball.
 */
using UnityEngine;

public class BaseBall : MonoBehaviour
{
    enum SPIN
    {
        nospin  = 0,
        leftspin,
        rightspin,
        topspin,        // event topspin, top = foward , bottom = backward
        bottomspin
    };

    public Transform cueStick;

    Rigidbody rigidBody;

    SPIN currentSpin = SPIN.topspin;

    float cueStrength = 1000.0f;

    void Awake()
    {
        rigidBody = GetComponentInChildren<Rigidbody>( );
        rigidBody.maxAngularVelocity = 50;
    }

    void Update()
    {
        // Scaling by deltaTime keeps this extra pull independent of the frame rate.
        rigidBody.AddForce(-Vector3.up * Time.deltaTime * 800.0f);
    }

    public void Force( Vector3 vForce )
    {
        rigidBody.AddForce(vForce, ForceMode.Acceleration );

        // 스핀넣기
        rigidBody.AddTorque(-50.0f, 0, 0, ForceMode.Impulse );
    }

    public void ForceAtPosition( Vector3 vForce, Vector3 vPos )
    {
        rigidBody.AddForceAtPosition( vForce, vPos );
    }
}
