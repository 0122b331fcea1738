/*
 * Sizes a progress bar sprite to a fraction of iMaxWidth and optionally shows a text label.
 */
using UnityEngine;

public class CommonBar : MonoBehaviour
{
	int			m_iBarHeight;
	UISprite	m_BG;
	UISprite	m_Bar;
	UILabel		m_label;
	[SerializeField] int iMinWidth = 90;
	[SerializeField] int iMaxWidth = 653;

	// Use this for initialization
	void Awake ()
	{
		m_BG	= transform.Find( "BG" ).GetComponent<UISprite>();
		m_Bar	= transform.Find( "Bar" ).GetComponent<UISprite>();
		Transform tr = transform.Find("Label");
		if (tr != null)
		{
			m_label = tr.GetComponent<UILabel>();
		}
		m_iBarHeight = m_Bar.height;
	}

	public void SetPercent( float fPer )
	{
		if( fPer > 1f )
			fPer = 1f;

		// Values above 1 are clamped and the width never drops below iMinWidth; with the defaults
		// 0.5 gives 326, and 0.1 gives 65, which is raised to 90.
		int iWidth = (int)( iMaxWidth * fPer );
		if (iWidth < iMinWidth)
			iWidth = iMinWidth;

		m_Bar.SetDimensions( iWidth, m_iBarHeight );
	}

	public void SetLabel(string strText)
	{
		if (m_label != null)
		{
			m_label.text = strText;
		}
	}
}
