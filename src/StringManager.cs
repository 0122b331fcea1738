/*
 * Loads localized strings from XML tables into a static dictionary keyed by numeric ID and answers
 * lookups from it. The language comes from PlayerPrefs or the system language. It may be swapped
 * for English or Korean when the server's enable mask excludes it, and it also picks the voice
 * bundle prefix. GetString triggers InitManager on first use, and every LoadStrings call replaces
 * the whole dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

///////////////////////////////////////////////////////////////////////////////
public class StringManager
{
    //외부에서 지역 설정을 하기 경우, 지역 설정 상태 여부
    public static string	    REG_LANGUAGE_KEY = "Language";
    //지역 설정을 변경하기전 현재 문자열 설정 지역
    public static SystemLanguage	g_eCurrLanguage = SystemLanguage.Unknown;

    ///////////////////////////////////////////////////////////////////////////////
    //사용자 Dic형이라서 내부에서 인스턴싱
    private static Dictionary<long, string> ms_dicStrings = new Dictionary<long, string>();

    ///////////////////////////////////////////////////////////////////////////////
    //초기화
    public static void InitManager()
    {
        // The first run stores the system language. A stored Afrikaans or Arabic choice is reset
        // to the system language on every start.
        if (!PlayerPrefs.HasKey(REG_LANGUAGE_KEY))
        {
            PlayerPrefs.SetInt(REG_LANGUAGE_KEY, (int)Application.systemLanguage);
        }
        else
        {
            SystemLanguage eLanguage = (SystemLanguage)PlayerPrefs.GetInt(REG_LANGUAGE_KEY);
            if ( eLanguage == SystemLanguage.Afrikaans
                || eLanguage == SystemLanguage.Arabic)
            {
                PlayerPrefs.SetInt(REG_LANGUAGE_KEY, (int)Application.systemLanguage);
            }
        }

		// GetStringLocation reads back the value just settled, and the tables for that language
		// are then loaded.
		LoadStrings( GetStringLocation() );		//설정에 맞게 초기 로드
    }
    ///////////////////////////////////////////////////////////////////////////////
    //지역 설정에 맞는 문자열 출력
    public static string GetString( long iStringIndex, bool bReturnIndex = false)
    {
        // LoadStrings sets g_eCurrLanguage, so after the first load this lazy setup is normally
        // skipped.
        if( g_eCurrLanguage == SystemLanguage.Unknown)
        {
            InitManager();
        }

        //테이블에서 처리패턴이 NULL인 경우 도 있기 때문에 리턴 예외처리.
        if ( iStringIndex == 0)
        {
            // ID 0 means no string, so callers such as OpenDialogPopup get null for an unset sub
            // message.
            return null;
        }

        string strData = null;
        if (ms_dicStrings.TryGetValue( iStringIndex, out strData))
        {
            return strData;
        }

        Debug.LogWarning("None StringTable ID : " + iStringIndex);
        // A missing ID yields its own digits when bReturnIndex is set (for example, 123 gives
        // "123"), and an empty string otherwise.
        if (bReturnIndex == true)
        {
            return iStringIndex.ToString();
        }

        return string.Empty;
	}
    ///////////////////////////////////////////////////////////////////////////////
    //지역 설정
    public static bool LoadStrings( SystemLanguage eLoc, bool bLocalFile = true)
    {
        // Set before any fallback; the fallback below may overwrite it with English or Korean.
        g_eCurrLanguage = eLoc;

        int index = 0;
        string strPreFix = "Strings/";
        List< string > vOriginalFiles = new List<string>
                {
						"ActorName_",
						"AppName_",
						"Message_",
						"UI_",
						"Voice_",
                };

        string strFileFix = eLoc.ToString();

        //외부 선택에 의해서 국가코드 우선화
        int iLanguageVal = -1;
        // Finds the eVoiceLocation member whose name equals the language name; iLanguageVal stays
        // -1 if there is none.
        foreach( eVoiceLocation eData in System.Enum.GetValues ( typeof(eVoiceLocation) ))
        {
            if ( strFileFix.Equals(eData.ToString()))
            {
                iLanguageVal = (int)eData;
                break;
            }
        }

        // A language with no matching member, or a member of value 0, uses bit 0; a member of
        // value 3 would use mask 8.
        int iLanguageEnableBinary = 1;
        if ( iLanguageVal > 0)
        {
            iLanguageEnableBinary = 0x01 << iLanguageVal;
        }

        //서버에 의한 언어 설정 리스트 (fallback 포함)
        if ( ServiceManager.ms_iLanguageEnable != 0  
            && (ServiceManager.ms_iLanguageEnable & iLanguageEnableBinary) == 0)
        {
            // A server mask of zero enables every language. Otherwise a language whose bit is
            // clear falls back, Arabic to Korean and the rest to English, and the fallback is
            // saved in PlayerPrefs.
            if ( eLoc == SystemLanguage.Arabic)
            {
                g_eCurrLanguage = SystemLanguage.Korean;
                strFileFix = g_eCurrLanguage.ToString();
				iLanguageVal = (int)eVoiceLocation.Korean;
                PlayerPrefs.SetInt(REG_LANGUAGE_KEY, (int)SystemLanguage.Korean);
            }
            else
            {
                g_eCurrLanguage = SystemLanguage.English;
                strFileFix = g_eCurrLanguage.ToString();
				iLanguageVal = (int)eVoiceLocation.English;
                PlayerPrefs.SetInt(REG_LANGUAGE_KEY, (int)SystemLanguage.English);
            }
            // Recomputed so the voice check below tests the fallback language.
            iLanguageEnableBinary = 0x01 << iLanguageVal;
        }

        //언어코드는 파일명에 포함되기때문에 소문자화
        strFileFix = strFileFix.ToLower();

        //영어 보이스파일로 교체. 
        if (ServiceManager.ms_bGlobalVoice == true)
        {
            // Voices follow the text language when its bit is set in ms_iVoiceEnable, and English
            // voices are used otherwise. With ms_bGlobalVoice off, the prefix is left alone.
            if ((ServiceManager.ms_iVoiceEnable & iLanguageEnableBinary) > 0 )
            {
				SoundManager.ms_strBundleVoiceStart = strFileFix + "_";
            }
            else
            {
                SoundManager.ms_strBundleVoiceStart = "english_";
            }
        }

        // The lower-cased name gives both the folder and the file suffix; for example, Korean
        // gives Strings/korean/UI_korean.
        strPreFix = strPreFix + strFileFix + "/";

        // Clears the dictionary before loading, so strings of the previous language never remain;
        // a table that fails to load just leaves its IDs missing.
        ms_dicStrings.Clear();

        for (; index < vOriginalFiles.Count; ++index)
        {
            XmlAttributeCollection attributes =
                LoadTable(strPreFix + vOriginalFiles[index] + strFileFix, bLocalFile);

            if (attributes == null)
            {
                continue;
            }

            foreach (XmlAttribute attribute in attributes)
            {
                // Attribute names carry one leading character before the numeric ID, so a name
                // like x1001 becomes key 1001; a non-numeric rest makes Convert throw.
                long iIndex = System.Convert.ToInt64(attribute.Name.Substring(1));

                // A repeated ID in a later table overwrites the earlier value, so the table order
                // decides which text wins.
                if (ms_dicStrings.ContainsKey(iIndex))
                {
                    ms_dicStrings[iIndex] = attribute.Value;
                }
                else
                {
                    ms_dicStrings.Add(iIndex, attribute.Value);
                }
            }
        }

        // Reports true even when no table was found.
        return true;
    }
    ///////////////////////////////////////////////////////////////////////////////
    //테이블 load
    private static XmlAttributeCollection LoadTable(string path, bool bLocalFile = true)
    {
        TextAsset textAsset = null;
        // Only non-local loads can come from an asset bundle, and only when bundles are on.
        if ( bLocalFile == false)
        {
            if ( BundleManager.ms_bUseBundle == false)
            {
                ResourceManager.Load_NoAdd<TextAsset>( path, out textAsset );
            }
            else
            {
                string strDevide = "/";
                // The third path segment is the asset name; for example, Strings/korean/UI_korean
                // loads UI_korean from the strings bundle.
                string[] strSplit = path.Split(strDevide.ToCharArray());
                BundleManager.instance.LoadAssetType_NoADD<TextAsset>("strings", strSplit[2], out textAsset);
            }
        }
        else
        {
            ResourceManager.Load_NoAdd<TextAsset>( path, out textAsset );
        }

        // A missing asset returns null, which LoadStrings skips.
        if (textAsset == null)
        {
            return null;
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(textAsset.text);

        // Takes the second top-level node, so the table element must follow exactly one leading
        // node, such as the XML declaration. Its attributes are the strings.
        XmlNode stringTable = xmlDocument.FirstChild.NextSibling;
        return stringTable.Attributes;
    }
    ///////////////////////////////////////////////////////////////////////////////
    //측정지역(Current System)
    public static SystemLanguage GetStringLocation()
    {
        // The Korean default is always replaced by one of the two branches below.
        SystemLanguage eLoc = SystemLanguage.Korean;
        if (PlayerPrefs.HasKey(REG_LANGUAGE_KEY) == true)
        {
            eLoc = (SystemLanguage)PlayerPrefs.GetInt(REG_LANGUAGE_KEY);
        }
        else
        {
            eLoc = Application.systemLanguage;
        }

        return eLoc;
    }
};
