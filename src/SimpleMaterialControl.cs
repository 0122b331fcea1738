/*
 * Gathers the shared materials of every renderer under this object, inactive ones included, once
 * in Init, and records each material's shader and color so later calls can swap shaders, tint,
 * fade and restore them. m_listSharedMaterial and m_listRevertValue are filled together, so index
 * i in one matches index i in the other. Because the materials are shared, each change reaches
 * every renderer that uses them, not only this object.
 */
using UnityEngine; 
using System.Collections.Generic; 
 
public class SimpleMaterialControl : MonoBehaviour
{ 
	private Shader m_kHideShader;
	private bool m_bInit = false;

	private List<RevertMaterial> m_listRevertValue = new List<RevertMaterial>(); 
	private List<Material> m_listSharedMaterial = new List<Material>();
	private List<Renderer> m_listRenderer = new List<Renderer>();

	public static string g_strPropertyColor = "_Color"; 
	public static string g_strPropertyAlpha = "_Alpha"; 
	private static string s_strHideShaderPath = "Mobile/HalfDiffuse Alpha"; 

	private float m_fAlpha = 1.0f;
	
	void Awake()
	{
		Init();
	}
	
	void OnDestroy()
	{ 
	}
	
	public void Init()
	{
		// Init is public and Awake also calls it, and a second run would add duplicate entries, so
		// the flag keeps it to one run.
		if(m_bInit) return;
		m_bInit = true;
		 
		m_kHideShader = Shader.Find(s_strHideShaderPath);
		
		Renderer[] renderers = transform.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
		{
			m_listRenderer.Add(renderers[i]);
			for (int j = 0; j < renderers[i].sharedMaterials.Length; ++j )
			{
				Material material = renderers[i].sharedMaterials[j];
				bool bRepeat = false;
				// Materials are deduplicated by name, so when two distinct materials share a name,
				// only the first one's state is recorded and only that material is changed later.
				for (int k = 0; k < m_listSharedMaterial.Count; ++k )
				{
					var mat = m_listSharedMaterial[k];
					if(!mat.name.Equals(material.name))
						continue;
					
					bRepeat = true;
					break;
				}
				
				if(!bRepeat)
				{
					var revert = new RevertMaterial();
					revert._kShader = material.shader;
					if (material.HasProperty(g_strPropertyColor))
					{
						revert._kColor = material.GetColor(g_strPropertyColor);
					}
					m_listRevertValue.Add(revert);
					m_listSharedMaterial.Add(material);
				}
			}
		} 

		m_fAlpha = 1.0f;
	}
	
	public void ChangeShader(string shaderName)
	{
		if(m_listSharedMaterial.Count == 0) 
			return;
		
		Shader shader = Shader.Find(shaderName);
		if (shader == null)
			return;
		
		for (int i = 0; i < m_listSharedMaterial.Count; ++i)
		{
			var material = m_listSharedMaterial[i]; 
			material.shader = shader; 
		}

		return;
	}
	public void RestoreShader()
	{
		for (int i = 0; i < m_listSharedMaterial.Count; ++i )
		{
			var material = m_listSharedMaterial[i];
			var revert = m_listRevertValue[i];  
			material.shader = revert._kShader; 
		} 
	}
	public void Restore()
	{
		for (int i = 0; i < m_listSharedMaterial.Count; ++i)
		{
			var material = m_listSharedMaterial[i];
			var revert = m_listRevertValue[i];   
			material.shader = revert._kShader;
			material.color = revert._kColor; 
		} 
	}
    
    public void SetMatColor(Color kColor) 
    {
    	for (int i = 0; i < m_listSharedMaterial.Count; ++i)
		{
			var material = m_listSharedMaterial[i];   
			material.SetColor(g_strPropertyColor, kColor); 
		}
	}
	
	public void SetMatColor(string shaderVar, Color kColor) 
    {
    	for (int i = 0; i < m_listSharedMaterial.Count; ++i)
			m_listSharedMaterial[i].SetColor(shaderVar, kColor); 

	}
	
	public void RestoreColor() 
    {
    	for (int i = 0; i < m_listSharedMaterial.Count; ++i)
		{
			var material = m_listSharedMaterial[i];
			var revert = m_listRevertValue[i];    
			material.SetColor(g_strPropertyColor, revert._kColor); 
		}
	}
     
	public void SetAlpha(float fAlpha)
	{
		// The same value returns at once; m_fAlpha is 1 after Init, so SetAlpha(1) does nothing
		// until a lower value has been set.
		if (m_fAlpha == fAlpha)
			return;
		
		m_fAlpha = fAlpha;
		if (fAlpha < 1)
		{
			for (int i = 0; i < m_listSharedMaterial.Count; ++i)
			{
				var material = m_listSharedMaterial[i];
				var revert = m_listRevertValue[i];				
				// Only materials still on their saved shader switch to the hide shader, so a
				// shader set by ChangeShader stays and just receives the alpha value.
				if (material.shader == revert._kShader)
				{
					material.shader = m_kHideShader;
				}
				material.SetFloat(g_strPropertyAlpha, fAlpha); 
			}
		}
		else
		{
			for (int i = 0; i < m_listSharedMaterial.Count; ++i)
			{
				var material = m_listSharedMaterial[i];
				var revert = m_listRevertValue[i];
				// An alpha of 1 or more puts every material back on its saved shader and writes 1
				// to the alpha property; for example, 1.5 writes 1 while m_fAlpha keeps 1.5.
				if (material.shader != revert._kShader)
				{
					material.shader = revert._kShader;
				}
				 
				material.SetFloat(g_strPropertyAlpha, 1); 
			}
		}
	}
	
	public float GetAlpha()
	{
		return m_fAlpha;
	}
    
    public void Show(bool bShow)
    {
		// Toggles only the renderers and leaves the materials and the alpha as they are.
		for (int i = 0; i < m_listRenderer.Count; ++i )
		{
			m_listRenderer[i].enabled = bShow;
		} 
        return;
    }

}
