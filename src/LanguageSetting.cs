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
		int iIndex = (int)StringManager.g_eCurrLanguage;
		string strCheckValue = null;
		foreach( SystemLanguage val in System.Enum.GetValues( typeof(SystemLanguage) ) )
		{
			int iValue = (int)val;
			if (iValue == iIndex)
			{
				strCheckValue = val.ToString();
				break;
			}
		}
		// Items are added only once; one is listed for each voice location whose bit is set in the
		// enabled-language mask, e.g. value 2 tests bit 4.
		if (m_list.items.Count == 0)
		{
			foreach (eVoiceLocation val in System.Enum.GetValues(typeof(eVoiceLocation)))
			{
				int flag = 1 << (int)val;
				if ((ServiceManager.ms_iLanguageEnable & flag) > 0)
				{
					m_list.AddItem(val.ToString());
				}
			}
		}

		// Null when the current language has no matching enum name.
		m_list.value = strCheckValue;
	}

	private void ChangeValue()
	{
		SystemLanguage selectedLanguage = SystemLanguage.Unknown;
		foreach (SystemLanguage val in System.Enum.GetValues(typeof(SystemLanguage)))
		{
			// List entries are matched to SystemLanguage by name, so eVoiceLocation names must
			// equal SystemLanguage names.
			if (m_list.value.Equals(val.ToString()))
			{
				// save
				selectedLanguage = val;
				PlayerPrefs.SetInt(StringManager.REG_LANGUAGE_KEY, (int)val);

				// The choice is always saved, but strings are reloaded only on a real change.
				if (selectedLanguage != StringManager.g_eCurrLanguage)
				{
					StringManager.LoadStrings(val, true);
				}
				break;
			}
		}
	}
}
