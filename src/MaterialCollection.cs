/*
 * Collects the materials of every renderer under this object, including inactive ones, into a
 * per-slot list and a list of unique shared materials matched by name, then assigns the shared
 * ones back to the renderers. The bulk setters for ambient color, shader, a named color and alpha
 * act on the unique list, so each shared material is changed once. KeepMaterial snapshots the
 * shader and main color of each slot, and RestoreMaterial writes that snapshot back. Both rely on
 * Init having filled the parallel lists in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-slot snapshot of a material's shader and main color; the color stays at its default when the
/// material has no main color property.
/// </summary>
public class RevertMaterial
{
    public Shader _kShader;
    public Color _kColor;
}

public class MaterialCollection : MonoBehaviour
{
    public static string g_strPropertyColor = "_Color";
    public static string g_strPropertyAmbColor = "_AmbColor";
    public static string g_strPropertyAlpha = "_Alpha";

    /// <summary>
    /// Set on the first Init, so Awake and any earlier explicit call register the renderers only
    /// once.
    /// </summary>
    bool m_bInit = false;
    /// <summary>
    /// m_listMaterial and m_listRevertValue are parallel, one entry per renderer slot: index i of
    /// one describes index i of the other, and the same shared material may appear several times.
    /// </summary>
    List<Material> m_listMaterial = new List<Material>();
    List<RevertMaterial> m_listRevertValue = new List<RevertMaterial>();
    List<Material> m_listSharedMaterial = new List<Material>();

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        if (m_bInit == true)
        {
            return;
        }

        m_bInit = true;
        Renderer[] renderers = this.transform.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            Material[] materials = null;

            // An exact type match, so a subclass would take the materials path instead; particle
            // renderers contribute only their main material.
            if (renderers[i].GetType() == typeof(ParticleSystemRenderer))
            {
                materials = new Material[1];
                materials[0] = renderers[i].material;
            }
            else
            {
                materials = renderers[i].materials;
            }

            for (int j = 0; j < materials.Length; ++j)
            {
                Material material = materials[j];

                // find the duplicated.
                bool founded = false;
                Material sharedMat = material;
                // Matching is by name alone: if three slots hold materials with the same name, all
                // three end up on the first registered instance.
                for (int k = 0; k < m_listSharedMaterial.Count; ++k)
                {
                    Material registeredMat = m_listSharedMaterial[k];
                    if (registeredMat.name.Equals(material.name) == true)
                    {
                        sharedMat = registeredMat;
                        founded = true;
                        break;
                    }
                }

                if (founded == false)
                {
                    m_listSharedMaterial.Add(sharedMat);
                }

                // The snapshot is taken from the slot's own material before it is replaced, so it
                // records that material's shader and color even when a shared one is substituted.
                RevertMaterial revertMat = new RevertMaterial();
                revertMat._kShader = material.shader;
                if (material.HasProperty(g_strPropertyColor) == true)
                {
                    revertMat._kColor = material.GetColor(g_strPropertyColor);
                }

                m_listRevertValue.Add(revertMat);
                m_listMaterial.Add(sharedMat);
                materials[j] = sharedMat;
            }
            // Every slot takes its shared material; a single one (a particle renderer's main
            // material) is set alone so any other slot is kept.
            if (materials.Length == 1)
                renderers[i].material = materials[0];
            else
                renderers[i].materials = materials;
        }
    }

    public void SetAmbientColor(Color kColor)
    {
        for (int i = 0; i < m_listSharedMaterial.Count; ++i)
        {
            m_listSharedMaterial[i].SetColor(g_strPropertyAmbColor, kColor);
        }
    }

    public void ChangeShader(string shaderName)
    {
        // Shader.Find yields null for an unknown name, and then nothing changes.
        Shader applyShader = Shader.Find(shaderName);
        if( applyShader == null )
        {
            return;
        }

        for (int i = 0; i < m_listSharedMaterial.Count; ++i)
        {
            m_listSharedMaterial[i].shader = applyShader;
        }
    }

    public void SetMatColor(string shaderVar, Color kColor)
    {
        for (int i = 0; i < m_listSharedMaterial.Count; ++i)
        {
            m_listSharedMaterial[i].SetColor(shaderVar, kColor);
        }
    }

    public void SetMatAlpha(float fAlpha)
    {
        for (int i = 0; i < m_listSharedMaterial.Count; ++i)
        {
            // Only the alpha channel changes; the RGB of the main color is kept, and materials
            // without that property are skipped.
            if (m_listSharedMaterial[i].HasProperty(g_strPropertyColor) == true)
            {
                Color mainColor = m_listSharedMaterial[i].GetColor(g_strPropertyColor);
                mainColor.a = fAlpha;
                m_listSharedMaterial[i].SetColor(g_strPropertyColor, mainColor);
            }
        }
    }

    public void KeepMaterial()
    {
        // Walks the per-slot list, so a material shared by several slots is read once per slot.
        for (int i = 0; i < m_listMaterial.Count; ++i)
        {
            m_listRevertValue[i]._kShader = m_listMaterial[i].shader;
            if (m_listMaterial[i].HasProperty(g_strPropertyColor) == true)
            {
                m_listRevertValue[i]._kColor = m_listMaterial[i].GetColor(g_strPropertyColor);
            }
        }
    }

    /// <summary>
    /// Slots that share a material write to it in order, so the last slot's snapshot wins for that
    /// material.
    /// </summary>
    public void RestoreMaterial()
    {
        for (int i = 0; i < m_listMaterial.Count; ++i)
        {
            m_listMaterial[i].shader = m_listRevertValue[i]._kShader;
            if (m_listMaterial[i].HasProperty(g_strPropertyColor) == true)
            {
                m_listMaterial[i].SetColor(g_strPropertyColor, m_listRevertValue[i]._kColor);
            }
        }
    }

    public List<Material> GetMaterialList()
    {
        return m_listMaterial;
    }
}
