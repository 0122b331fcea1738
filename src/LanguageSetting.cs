/*
 * Binds a popup list to the language setting: Awake fills the list and selects the current
 * language, and each change is saved to PlayerPrefs and reloads strings through StringManager.
 */
using UnityEngine;

public class LanguageSetting : MonoBehaviour
{
	private UIPopupList m_list;

	void Awake ()
	{
		m_list = GetComponentInChildren<UIPopupList>();

		m_list.separatePanel = false;
		EventDelegate.Add(m_list.onChange, ChangeValue);

		UpdateSelect();
	}

	private void UpdateSelect()
	{
		int iCurrLanguage = (int)StringManager.g_eCurrLanguage;
		string strCheckValue = null;
		foreach( SystemLanguage eLanguage in System.Enum.GetValues( typeof(SystemLanguage) ) )
		{
			int iValue = (int)eLanguage;
			if (iValue == iCurrLanguage)
			{
				strCheckValue = eLanguage.ToString();
				break;
			}
		}
		if (m_list.items.Count == 0)
		{
			foreach (eVoiceLocation eLocation in System.Enum.GetValues(typeof(eVoiceLocation)))
			{
				// Items come from eVoiceLocation, and each is added only when bit 1 shifted by its
				// value is set in ms_iLanguageEnable; value 2, for example, checks 4.
				int iBit = 1 << (int)eLocation;
				if ((ServiceManager.ms_iLanguageEnable & iBit) > 0)
				{
					m_list.AddItem(eLocation.ToString());
				}
			}
		}

		m_list.value = strCheckValue;
	}

	private void ChangeValue()
	{
		SystemLanguage selectedLanguage = SystemLanguage.Unknown;
		foreach (SystemLanguage eLanguage in System.Enum.GetValues(typeof(SystemLanguage)))
		{
			if (m_list.value.Equals(eLanguage.ToString()))
			{
				// save
				selectedLanguage = eLanguage;
				PlayerPrefs.SetInt(StringManager.REG_LANGUAGE_KEY, (int)eLanguage);

				// The preference is saved on any match, but strings reload only when the choice
				// differs from the loaded language.
				if (selectedLanguage != StringManager.g_eCurrLanguage)
				{
					StringManager.LoadStrings(eLanguage, true);
				}
				break;
			}
		}
	}
}
