/*
 * Plays a timed mesh effect: after m_initialDelay it shows the MeshRenderer and moves local
 * position, rotation, scale, tint colour and colour strength along animation curves, and can turn
 * to face the main camera. Awake caches the renderer and its material instance, and ResetParameter
 * restarts the timeline from the current time. In Once mode the effect schedules DestroySelf after
 * the longest delay plus duration found in its hierarchy, and also calls it when its own animation
 * expires; in Loop mode expiry restarts it. DestroySelf destroys the GameObject, or only
 * deactivates it when m_dontDestroy is set.
 */
using UnityEngine;

public class EffectBase : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
    }

    public bool m_onceDestroy = true;
    /// <summary>
    /// Update skips frames closer than 1 / m_targetFps seconds to m_lastUpdateAt, so 30 gives about
    /// 0.033 s; m_lastUpdateAt is stamped only at the end of the camera-facing step.
    /// </summary>
    public float m_targetFps = 30;
    [HideInInspector]
    public bool m_dontDestroy = false;
    [HideInInspector]
    public GameObject m_baseObject;
    [HideInInspector]
    public Style m_loopingMode;
    [HideInInspector]
    public float m_initialDelay = 0;
    [HideInInspector]
    public float m_animationDuration = 1;
    [HideInInspector]
    public bool m_freezeRotationX = false;
    [HideInInspector]
    public bool m_freezeRotationY = false;
    [HideInInspector]
    public bool m_freezeRotationZ = false;
    private float m_lastUpdateAt = 0.0f;
    private float m_spawnedAt;
    private float m_startAnimationTime = 0.0f;
    private bool m_isAnimationStarted = false;
    private bool m_isAnimationExpired = false;
    [HideInInspector]
    public Vector3 m_startPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 m_startRotation = Vector3.zero;
    [HideInInspector]
    public Vector3 m_startScale = Vector3.one;
    [HideInInspector]
    public Vector3 m_endPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 m_endRotation = Vector3.zero;
    [HideInInspector]
    public Vector3 m_endScale = Vector3.one;
    [HideInInspector]
    public AnimationCurve m_positionCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    [HideInInspector]
    public AnimationCurve m_rotationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    [HideInInspector]
    public AnimationCurve m_scaleCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    [HideInInspector]
    public bool m_lookAtCamera = true;
    [HideInInspector]
    public Color m_startColor = new Color(1, 1, 1, 1);
    [HideInInspector]
    public Color m_endColor = new Color(1, 1, 1, 1);
    [HideInInspector]
    public float m_minColorStrength = 2.0f;
    [HideInInspector]
    public float m_maxColorStrength = 2.0f;
    [HideInInspector]
    public AnimationCurve m_colorCurve = new AnimationCurve( new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 1));
    [HideInInspector]
    public AnimationCurve m_colorStrengthCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    private MeshRenderer m_meshRenderer;
    /// <summary>
    /// Renderer.material yields an instance for this renderer, so colour changes stay local;
    /// OnDestroy destroys it.
    /// </summary>
    private Material m_material;
    private float m_maxDurationInHierarchy = 0.0f;

    public bool m_bShowRenderer = true;
    /// <summary>
    /// Only stored and returned by the two accessors at the end; nothing else here reads it.
    /// </summary>
    private bool m_bProtectedObject = false;

    private static string s_strPropertyTintColor = "_TintColor";
    public static string s_strPropertyColorStrength = "_ColorStrength";

    void Awake()
    {
        m_baseObject = gameObject;
        m_meshRenderer = m_baseObject.GetComponent<MeshRenderer>();
        // Requires a MeshRenderer on this object; it stays hidden until Update passes the initial
        // delay.
        m_meshRenderer.enabled = false;
        m_material = m_meshRenderer.material;
        ResetParameter();
    }

    public void ResetParameter()
    {
        m_maxDurationInHierarchy = 0.0f;
        m_spawnedAt = Time.time;
        m_lastUpdateAt = 0.0f;
        m_startAnimationTime = 0.0f;
        m_isAnimationStarted = false;
        m_isAnimationExpired = false;
        // During a delay the transform and material are set to the start values at once; without a
        // delay, the first animated frame sets them.
        if (m_initialDelay > 0.0f)
        {
            m_material.SetColor(s_strPropertyTintColor, m_startColor);
            m_material.SetFloat(s_strPropertyColorStrength, m_minColorStrength);

            m_baseObject.transform.localPosition = m_startPosition;
            m_baseObject.transform.localRotation = Quaternion.Euler(m_startRotation);
            m_baseObject.transform.localScale = m_startScale;
        }
        if (m_loopingMode == Style.Once)
        {
            ReserveAutoDestruction();
        }
    }

    private void ReserveAutoDestruction()
    {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        if (particles != null)
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                if (particles[i] != null)
                {
                    // Each particle system counts as its start delay plus start lifetime, e.g. 0.5
                    // + 2 = 2.5 s.
                    m_maxDurationInHierarchy = Mathf.Max(m_maxDurationInHierarchy, particles[i].main.startDelayMultiplier + particles[i].main.startLifetimeMultiplier);
                }
            }
        }
        // GetComponentsInChildren includes this object, so its own delay and duration are counted
        // here as well as below.
        EffectBase[] effectChildren = GetComponentsInChildren<EffectBase>();
        if (effectChildren != null)
        {
            for (int i = 0; i < effectChildren.Length; ++i)
            {
                if (effectChildren[i] != null)
                {
                    m_maxDurationInHierarchy = Mathf.Max(m_maxDurationInHierarchy, effectChildren[i].m_initialDelay + effectChildren[i].m_animationDuration);
                }
            }
        }
        // Example: own 0.2 + 1 = 1.2 s and a child system at 2.5 s give 2.5, so DestroySelf runs
        // after 2.5 s; with m_onceDestroy false nothing is scheduled.
        m_maxDurationInHierarchy = Mathf.Max(m_maxDurationInHierarchy, m_initialDelay + m_animationDuration);
        if (m_maxDurationInHierarchy > 0.0f && m_onceDestroy )
        {
            Invoke("DestroySelf", m_maxDurationInHierarchy);
        }
    }



    void Update()
    {
        // Expiry is acted on in the frame after progress passes 1: Once removes the effect if
        // m_onceDestroy is set, and Loop calls ResetParameter to restart.
        if (m_isAnimationExpired)
        {
            if (m_loopingMode == Style.Once)
            {
                if (m_baseObject != null && m_onceDestroy)
                {
                    DestroySelf();
                }
            }else if (m_loopingMode == Style.Loop)
            {
                ResetParameter();
            }
            return;
        }
        if (Time.time - m_lastUpdateAt < 1.0f / m_targetFps)
        {
            return;
        }
        // The delay counts from m_spawnedAt, which ResetParameter sets.
        if (Time.time - m_spawnedAt < m_initialDelay)
        {
            return;
        }
        if (!m_isAnimationStarted)
        {
            if(m_bShowRenderer)
                m_meshRenderer.enabled = true;
            m_isAnimationStarted = true;
            m_startAnimationTime = Time.time;
        }
        // Elapsed animation time over m_animationDuration, e.g. 0.5 s into a 2 s animation gives
        // 0.25, which each curve remaps before its lerp.
        float progress = (Time.time - m_startAnimationTime) / m_animationDuration;
        if (progress > 1.0f)
        {
            m_isAnimationExpired = true;
            return;
        }
        m_baseObject.transform.localPosition = Vector3.Lerp(m_startPosition, m_endPosition, m_positionCurve.Evaluate(progress) );
        m_baseObject.transform.localRotation= Quaternion.Euler( Vector3.Lerp( m_startRotation, m_endRotation, m_rotationCurve.Evaluate(progress) ) );
        m_baseObject.transform.localScale = Vector3.Lerp(m_startScale, m_endScale, m_scaleCurve.Evaluate(progress));
        m_material.SetColor(s_strPropertyTintColor, Color.Lerp(m_startColor, m_endColor, m_colorCurve.Evaluate(progress)));
        m_material.SetFloat(s_strPropertyColorStrength, Mathf.Lerp(m_minColorStrength, m_maxColorStrength, m_colorStrengthCurve.Evaluate(progress)));

        // Camera facing runs only when both rotation endpoints are zero and m_lookAtCamera is on,
        // so an authored rotation takes over.
        if (m_startRotation != Vector3.zero || m_endRotation != Vector3.zero || !m_lookAtCamera)
        {
            return;
        }
        if (Camera.main == null)
        {
            return;
        }
        Vector3 objectForward = Vector3.back;
        Vector3 cameraPosition = Camera.main.transform.position;
        // The object's back axis is aimed at the camera, or its front axis when the camera has the
        // larger world z; FromToRotation turns that axis onto the direction to the camera.
        if (cameraPosition.z > transform.position.z)
        {
            objectForward = Vector3.forward;
        }
        Quaternion wallRotation = Quaternion.FromToRotation(objectForward, cameraPosition - m_baseObject.transform.position);
        // The freeze flags zero quaternion components, not Euler angles.
        if (m_freezeRotationX)
        {
            wallRotation.x = 0.0f;
        }
        if (m_freezeRotationY)
        {
            wallRotation.y = 0.0f;
        }
        if (m_freezeRotationZ)
        {
            wallRotation.z = 0.0f;
        }
        transform.rotation = wallRotation;
        m_lastUpdateAt = Time.time;
    }



    void OnDestroy()
    {
        // Destroys the material instance taken in Awake.
        Destroy(m_material);
        m_baseObject = null;
    }

    void DestroySelf()
    {
        if (!m_dontDestroy )
            GameObject.Destroy(m_baseObject);
        else
            gameObject.SetActive ( false );
    }

    public void SetProtectedObject( bool bProtected )
    {
        m_bProtectedObject = bProtected;
    }

    public bool GetProtectedObejct()
    {
        return m_bProtectedObject;
    }
}
