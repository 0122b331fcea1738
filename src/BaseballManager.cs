/*
 * Throws a ball prefab when Fire1 is released, sizing and aiming the throw from the drag. On the
 * first held frame it saves the press position, restarts the timer and picks a spawn point offset
 * from the camera. On release it turns drag length over time into extra force, and drag direction
 * into pitch and yaw.
 */
using UnityEngine;

public class BaseballManager : MonoBehaviour {
	GameObject m_prefabBall;
    TimeHelper m_kSpeedCheckTimer;


    float      m_fDefaultForce = 900;
    float      m_fMaxDragForce = 1000;

    Vector3    m_vStartMousePos = Vector3.zero;
    Vector3    m_vSpawnPos = Vector3.zero;

	// Use this for initialization
	void Awake ()
    {
		Shader.SetGlobalFloat("_GlobalLightEstimation", 1.0f);

		m_prefabBall = ResourceManager.Load<GameObject>("Prefabs/BaseBall");
        m_kSpeedCheckTimer = new TimeHelper(true, true );
    }

    void Start()
    {
    }

    void Update()
    {
		// 야구공을 던지자
        if (Input.GetButton("Fire1") == true)
        {
            // 첫 시작점을 저장한다.
            if ( m_vStartMousePos == Vector3.zero)
            {
                m_vStartMousePos = Input.mousePosition;

                m_kSpeedCheckTimer.Reset();

                Vector3 vViewportPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                // Viewport coordinates run from 0 to 1, so subtracting 0.5 centres them. For
                // example, a press at the right edge gives x 0.5, which puts the spawn point 1.75
                // units along world x from the camera.
                Vector3 vCenterOffset = new Vector3(vViewportPos.x - 0.5f, vViewportPos.y - 0.5f, 0);

                // 던질 위치를 정한다. 
                m_vSpawnPos = Camera.main.transform.position + vCenterOffset * 3.5f;
            }
        }

        if (Input.GetButtonUp("Fire1"))
        {
            Vector3 vCurrentMousePos = Input.mousePosition;
            Vector3 vDragMouseDir = vCurrentMousePos - m_vStartMousePos ;

            // 드래그 방향과 속도로 공에 줄 힘을 계산한다.
            float   fDragForce = vDragMouseDir.magnitude / m_kSpeedCheckTimer.GetElapsedTime();
            // Example: a 400 pixel drag over 0.5 s gives 800 / 4 = 200, and adding the base 900
            // makes a total of 1100. The cap makes the largest total 1900.
            fDragForce = fDragForce / 4.0f;
            float   fDragUp  = vDragMouseDir.y / 100.0f;
            float   fDragRight = vDragMouseDir.x / 100.0f;
            if( fDragForce > m_fMaxDragForce )
            {
                fDragForce = m_fMaxDragForce;
            }

            float fTotalForce = m_fDefaultForce + fDragForce;

            Vector3   dir = Camera.main.transform.forward;
            GameObject cloneGO = Instantiate(m_prefabBall, m_vSpawnPos, Quaternion.LookRotation(dir));
            if( null != cloneGO )
            {
                BaseBall baseBallCompt = cloneGO.GetComponent<BaseBall>();
                if( null != baseBallCompt )
                {
                    Vector3 vLeftDir = Vector3.Cross(dir, Vector3.up);
                    // Pitch is 10 degrees plus one degree per 100 pixels of vertical drag. Yaw is
                    // one degree per 100 pixels of horizontal drag.
                    Quaternion rotX = Quaternion.AngleAxis(10.0f + fDragUp, vLeftDir);
                    Quaternion rotY = Quaternion.AngleAxis(fDragRight, Vector3.up);

                    Vector3 vFinalDir = rotX * dir;
                    vFinalDir = rotY * vFinalDir;

                    baseBallCompt.ForceAtPosition(vFinalDir * fTotalForce, Vector3.right);
                }
            }

            m_vStartMousePos = Vector3.zero;
        }
    }
}
