/*
 * Removes a particle effect once it has played out. OnEnable finds a ParticleSystem on the object
 * or its children and starts a coroutine that checks it every half second, then deactivates or
 * destroys the GameObject depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

public class AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    private ParticleSystem m_ps;

    void Awake()
    {
        m_ps = transform.GetComponentInChildren<ParticleSystem>();
    }

    void OnEnable()
    {
        if (m_ps == null)
            m_ps = transform.GetComponentInChildren<ParticleSystem>();
        if (m_ps == null)
            m_ps = GetComponent<ParticleSystem>();
        if ( m_ps != null )
            StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // IsAlive(true) also counts child systems.
            if (!m_ps.IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    GameObject.Destroy(this.gameObject);
                }
                break;
            }
        }
    }
}
