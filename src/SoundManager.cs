/*
 * Plays background music, looping ambient sound, UI clips, voice lines and actor sound effects
 * through AudioSources it creates as children, each routed to a static mixer group. Awake builds
 * the 2D UI and voice sources; LoadBGM and LoadENV build the music and ambient sources on demand,
 * with clips fetched through ResourceManager or BundleManager. Music volume is always scaled by
 * m_fBGMVolumeFactor, both when loading and in SetBGMVolume, which FadeBGM drives step by step.
 * Actor sounds are handed to the actor's own SoundObject rather than played here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

public class SoundManager : SingletonMonoDontDestroy<SoundManager>
{
	public static bool g_bFollowCamera = true;
	public static Vector3 m_targetPosition = Vector3.zero;

	//Mixer
	private AudioClip m_BGMClip;
	public List<AudioClip> m_listUIAudioClip;
	private List<AudioClip> m_listVoiceClip;
	public List<AudioClip> m_listSFXClip;

	private AudioSource m_kUIAudioSource;
	private AudioSource m_kVoiceAudioSource;
	private GameObject	m_kBGMObject;
	private AudioSource m_kBGMSource;
	private GameObject	m_kENVObject;
	private AudioSource m_kENVSource;
	
	static public float SOUND_MAX_VOLUME = 0;
	static public float SOUND_MIN_VOLUME = -80;
	static public float SOUND_DUCKING_VOLUME = -30;

	private string		m_strCurBGMName;
	private string		m_strNextBGMName;
	private	bool		m_bNextBGMIsLocal;

	private Vector3 m_transformOffset = new Vector3(0,2,-2);
	private float m_fENVVolume = 1.0f;

	private float m_fFadeStepSec = 1 / 30f;

	public static float	m_fBGMVolume = 1.0f;
	public static float	m_fUISoundVolume = 1.0f;

	/// <summary>
	/// Halves music volume: a request of 1.0 becomes 0.5 on the source, and GetBGMVolume then
	/// reports that scaled 0.5.
	/// </summary>
	private float m_fBGMVolumeFactor = 0.5f;

	public static AudioMixer m_aMasterMixer = null;
	public static AudioMixerGroup m_aMusicGroup = null;
	public static AudioMixerGroup m_aAmbienceGroup = null;
	public static AudioMixerGroup m_aEffectsGroup = null;
	public static AudioMixerGroup m_aUIGroup = null;

	//Voice Load용 Path
	public static string ms_strVoiceDir = "Voice/KR";
	public static string ms_strBundleVoiceStart = "korean_";


	void Awake()
	{
		if( !Init() )
		{
			return;
		}

		if( m_listUIAudioClip == null )
		{
			m_listUIAudioClip = new List<AudioClip>();
		}

		if( m_listVoiceClip == null )
		{
			m_listVoiceClip = new List<AudioClip>();
		}


		// Both sources are 2D with reverb zones bypassed, and both output to the UI group, so
		// voice lines and UI clips share its settings.
		if (m_kUIAudioSource == null )
		{
			m_kUIAudioSource = new GameObject("UIAudioSource").AddComponent<AudioSource>();
			m_kUIAudioSource.outputAudioMixerGroup = m_aUIGroup;
			m_kUIAudioSource.transform.parent = transform;
			m_kUIAudioSource.spatialBlend = 0;
			m_kUIAudioSource.bypassReverbZones = true;
			m_kUIAudioSource.reverbZoneMix = 0f;
		}

		if(m_kVoiceAudioSource == null)
		{
			m_kVoiceAudioSource = new GameObject("VoiceAudioSource").AddComponent<AudioSource>();
			m_kVoiceAudioSource.outputAudioMixerGroup = m_aUIGroup;
			m_kVoiceAudioSource.transform.parent = transform;
			m_kVoiceAudioSource.spatialBlend = 0;
			m_kVoiceAudioSource.bypassReverbZones = true;
			m_kVoiceAudioSource.reverbZoneMix = 0f;
		}

		LoadAssets();
	}

	void LoadAssets()
	{
	}

	public void LoadBGM( string fileName, float fVolume, bool bLocal )
	{
		// Clearing the name up front means a failed load leaves no current track, which the play
		// methods treat as not loaded.
		if( m_kBGMObject != null )
		{
			m_strCurBGMName = null;
		}
		AudioClip clip = null;		
		// Local requests always come from Resources; others use the "bgm" bundle when bundles are
		// on.
		if( bLocal == false )
		{
			if( BundleManager.ms_bUseBundle == false )
			{
				clip = ResourceManager.Load<AudioClip>( "Sound/Music", fileName );	
			}
			else
			{
				clip = BundleManager.instance.LoadAssetType<AudioClip>("bgm", fileName);
			}
		}
		else
		{
			clip = ResourceManager.Load<AudioClip>( "Sound/Music", fileName );
		}

		if( clip != null )
		{
			// One music object is reused across tracks; only its clip and settings change, and
			// nothing is played here.
			if( m_kBGMObject == null )
			{
				m_kBGMObject = new GameObject("MusicAudioSource");
				m_kBGMObject.transform.parent = gameObject.transform;
				m_kBGMSource = m_kBGMObject.AddComponent<AudioSource>();
				m_kBGMSource.outputAudioMixerGroup = m_aMusicGroup;
			}
			m_BGMClip = clip;
			m_kBGMSource.clip = m_BGMClip;
			m_kBGMSource.volume = fVolume * m_fBGMVolumeFactor;
			m_kBGMSource.loop = true;
			m_kBGMSource.spatialBlend = 0.0f;
			m_strCurBGMName = fileName;
		}
	}

	public void LoadENV( string fileName, float fVolume )
	{
		// The old ambient object is destroyed even if the new clip then fails to load.
		if( m_kENVObject != null )
		{
			Destroy(m_kENVObject);
			m_kENVObject = null;
			m_kENVSource = null;
		}

		AudioClip clip = ResourceManager.Load<AudioClip>( "Sound/Environment", fileName );

		if( clip != null )
		{
			m_kENVObject = new GameObject("AmbientAudioSource");
			m_kENVObject.transform.parent = gameObject.transform;
			m_kENVSource = m_kENVObject.AddComponent<AudioSource>();
			m_kENVSource.outputAudioMixerGroup = m_aAmbienceGroup;
			m_kENVSource.enabled = false;
			m_kENVSource.clip = clip;
			m_kENVSource.volume = fVolume;
			m_kENVSource.loop = true;
			m_kENVSource.spatialBlend = 0.0f;
			m_kENVSource.enabled = true;
		}
	}

	public void PlayENV( string fileName, float fVolume = 1.0f ) 
	{
		// Loads at the stored ENV volume, then overrides it with fVolume before playing.
		LoadENV( fileName, m_fENVVolume );
		if( m_kENVSource != null )
		{
			m_kENVSource.volume = fVolume;
			m_kENVSource.Play();
		}
	}

	public void PlayBGM2( string fileName, bool bLocal = false, bool bFade = false )
	{
		// Unlike PlayBGM, asking for the current track restarts it instead of returning.
		if( m_strCurBGMName != null && m_strCurBGMName.Equals( fileName ) )
		{
			if( m_kBGMSource != null )
			{
				m_kBGMSource.Play();			
			}
			return;
		}

		// A fade with an existing source only records the next name and local flag; nothing is
		// loaded or played in that branch.
		if( bFade == false || m_kBGMSource == null )
		{
			LoadBGM( fileName, m_fBGMVolume, bLocal );
			if( m_strCurBGMName != null 
				&& m_kBGMSource != null )
			{
				m_kBGMSource.Play();			
			}
		}
		else
		{
			m_strNextBGMName = fileName;
			m_bNextBGMIsLocal = bLocal;
		}
		
	}

	public bool PlayBGM( string fileName, bool bLocal = false, bool bFade = false )
	{
		if( m_strCurBGMName != null && m_strCurBGMName.Equals( fileName ) )
		{
			return false;
		}

		if( bFade == false || m_kBGMSource == null )
		{
			LoadBGM( fileName, m_fBGMVolume, bLocal );
			if( m_strCurBGMName != null 
				&& m_kBGMSource != null )
			{
				m_kBGMSource.Play();			
			}
		}
		else
		{
			m_strNextBGMName = fileName;
			m_bNextBGMIsLocal = bLocal;
		}
		// False when the track failed to load; LoadBGM has cleared the name.
		return m_strCurBGMName != null;
	}

	public void BGMReplay()
	{
		if( m_kBGMSource != null )
		{
			m_kBGMSource.Play();
		}
	}

	public void StopBGM()
	{
		if( m_kBGMSource != null )
		{
			m_kBGMSource.Stop();
		}
	}

	public void PauseBGM()
	{
		if( m_kBGMSource != null )
		{
			m_kBGMSource.Pause();
		}
	}

	public void StopENV()
	{
		if( m_kENVSource != null )
		{
			m_kENVSource.Stop();
		}
	}

	public void PlayUISound( int iIndex )
	{
		if( m_listUIAudioClip == null )
		{
			return;
		}

		if( iIndex >= 0
			&& iIndex < m_listUIAudioClip.Count )
		{
			// The same clip already playing is not restarted; any other clip cuts off the one
			// playing.
			if( m_kUIAudioSource.clip == m_listUIAudioClip[ iIndex ]
				&& m_kUIAudioSource.isPlaying == true )
			{
				return;
			}
			m_kUIAudioSource.clip = m_listUIAudioClip[ iIndex ];
			m_kUIAudioSource.volume = m_fUISoundVolume;
			m_kUIAudioSource.Play();
		}
	}

	public void InitVoiceFromBundle()
	{
		m_listVoiceClip.Clear();

		AudioClip clip = null;

		// Asks the prefix-plus-"cmd" bundle for assets named "1" to "6"; missing ones are skipped,
		// so if "3" is absent, index 2 holds "4".
		for(int i=1; i<=6; i++)
		{
			clip = BundleManager.instance.LoadAssetType<AudioClip>(ms_strBundleVoiceStart + "cmd", i.ToString());
			if( clip != null )
			{
				m_listVoiceClip.Add(clip);
			}
		}
	}

	public void PlayVoice( int iIndex )
	{
		if( m_listVoiceClip == null )
		{
			return;
		}

		if( iIndex >= 0
			&& iIndex < m_listVoiceClip.Count )
		{
			m_kVoiceAudioSource.clip = m_listVoiceClip[ iIndex ];
			m_kVoiceAudioSource.volume = m_fUISoundVolume;
			m_kVoiceAudioSource.Play();
		}
	}

	public void PlayVoiceRandom()
	{
		if(m_listVoiceClip == null)
			return;

		if(m_listVoiceClip.Count == 0 )
			return;

		// The integer Range excludes its maximum, so every index from 0 to Count-1 can be picked.
		int iIndex = UnityEngine.Random.Range(0, m_listVoiceClip.Count);

		m_kVoiceAudioSource.clip = m_listVoiceClip[ iIndex ];
		m_kVoiceAudioSource.volume = m_fUISoundVolume;
		m_kVoiceAudioSource.Play();
	}

	public AudioClip GetBGMClip()
	{
		return m_BGMClip;
	}

	public void SetBGMVolume( float fValue, bool bIsValueDB = false )
	{
		if(m_kBGMSource != null)
		{
			m_kBGMSource.volume = fValue * m_fBGMVolumeFactor;
		}
	}

	public float GetBGMVolume()
	{
		float fOutVolume = 0;
		// Returns the scaled source volume, or 0 with no music source.
		if( m_kBGMSource != null )
		{
			fOutVolume = m_kBGMSource.volume;
		}

		return fOutVolume;
	}

	IEnumerator FadeBGM( float fVolumeFrom, float fVolumeTo, float fDuration )
	{
		float currentVolume = fVolumeFrom;
		// Real time keeps the fade running when Time.timeScale is 0. Fading 1 to 0 over 2 seconds
		// gives 0.75 at 0.5 s, set on the source as 0.375 after the factor; a duration of zero or
		// less changes nothing.
		float startedAt = Time.realtimeSinceStartup;
	
		if( fDuration > 0 ) {
			while (true) {
				float	lerpRatio = (Time.realtimeSinceStartup - startedAt) / fDuration;
				if (lerpRatio > 1.0f) {
					currentVolume = fVolumeTo;
					SetBGMVolume( currentVolume, true );
					break;
				} else {
					currentVolume = fVolumeFrom + (fVolumeTo - fVolumeFrom) * lerpRatio;
					SetBGMVolume( currentVolume, true );
				}
				yield return new WaitForSecondsRealtime(m_fFadeStepSec);
			}
		}

		yield return null;
	}
	
	public void UpdateTransform( Vector3 vPosition) 
	{
		// UPDATE SOUND SOURCE TRANSFORM
		if( g_bFollowCamera ) {
			// Each call moves halfway to the point 2 up and 2 toward negative z from vPosition, so
			// it closes in over several calls rather than snapping.
			m_targetPosition = vPosition + m_transformOffset;
			transform.position = Vector3.Lerp(transform.position, m_targetPosition, 0.5f);
		}
	}

	public void PlaySFX(int iIndex, Actor kTargetActor )
	{
		if( m_listSFXClip == null)
		{
			return;
		}

		if(iIndex >= 0
			&& iIndex < m_listSFXClip.Count)
		{
			// kTargetActor is dereferenced here, so it must be non-null for any valid index.
			SoundObject kSoundObj = kTargetActor.GetSoundObject();
			
			if( kSoundObj != null)
			{
				kSoundObj.Play3D( m_listSFXClip[iIndex], false, false );
			}
		}
	}

	public void PlayActorOriginVoice( string strWavName , Actor kTargetActor , bool b3D )
	{
		// The key becomes "Voice/KR/<ActorIndex>/<strWavName>" by default; ResourceManager caches
		// a missing clip as null, so it is not retried.
		AudioClip kVoice = ResourceManager.Load<AudioClip>( ms_strVoiceDir + "/" +  kTargetActor.ActorIndex , strWavName );

		if( kVoice == null )
		{
			return;
		}

		if( b3D == true )
		{
			kTargetActor.GetSoundObject().Play3D( kVoice , false , false );
		}
		else
		{
			kTargetActor.GetSoundObject().Play( kVoice , false );
		}
	}

	public void PlayActorVoice( string strWavName )
	{
		AudioClip kVoice = ResourceManager.Load<AudioClip>( ms_strVoiceDir , strWavName );

		if( kVoice == null )
		{
			return;
		}

		// Uses the UI source, so it interrupts any UI sound that is playing.
		m_kUIAudioSource.clip = kVoice;
		m_kUIAudioSource.volume = m_fUISoundVolume;
		m_kUIAudioSource.Play();
	}
}
