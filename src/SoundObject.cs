/*
 * Plays sounds from a child GameObject that carries two AudioSources, one for effects and one for
 * voice. Awake builds the child and both sources, and Start can autoplay a configured clip. The
 * Play methods switch the effect source between flat 2D and distance-attenuated 3D playback,
 * reading volume from SoundManager.m_fUISoundVolume on each call. Voice clips requested with
 * queuing while a voice is playing wait in a queue that Update drains one clip at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class SoundObject : MonoBehaviour {

	private AudioSource m_kSource;
	private AudioSource m_kVoiceSource;

	private GameObject m_kSoundObject;

	[SerializeField]
	private AudioClip[] clips;
	[SerializeField]
	private float _fMinDistance = 0.01f;
	[SerializeField]
	private float _fMaxDistance = 40.0f;
	[SerializeField]
	private int StartPlayIndex = -1;
	[SerializeField]
	private bool StartPlayIsLoop = true;
	[SerializeField]
	private bool StartPlayIs3D = true;

	private Queue<AudioClip> m_queVoice;

	void Awake()
	{

		// オブジェクト生成
		m_kSoundObject = new GameObject ("SoundObject");
		m_kSoundObject.transform.parent = this.transform;
		m_kSoundObject.transform.localPosition = Vector3.zero;
		m_kSoundObject.transform.localRotation = Quaternion.identity;
		m_kSoundObject.transform.localScale = Vector3.one;

		// SE用オーディオソース
		m_kSource = m_kSoundObject.AddComponent<AudioSource>();
		m_kSource.volume = SoundManager.m_fUISoundVolume;
		// These raw distances hold only until a 3D play call replaces them with scaled values; 2D
		// calls leave whatever was last set.
		m_kSource.minDistance = this._fMinDistance;
		m_kSource.maxDistance = this._fMaxDistance;
		


		// VOICE用オーディオソース
		m_kVoiceSource = m_kSoundObject.AddComponent<AudioSource>();
		m_kVoiceSource.volume = SoundManager.m_fUISoundVolume;
		m_kVoiceSource.minDistance = this._fMinDistance;
		m_kVoiceSource.maxDistance = this._fMaxDistance;

		if( m_queVoice == null )
		{
			m_queVoice = new Queue<AudioClip>();
		}

	}

	void Start()
	{

		// Start時点で、StartPlayIndex 0以上ならClips列挙の指定のClipを流す。
		if (StartPlayIndex >= 0 && clips != null && clips.Length > 0) {
			// Play3D ignores an index past the end of clips, but Play indexes clips directly, so a
			// 2D autoplay needs StartPlayIndex below clips.Length.
			if (StartPlayIs3D) {
				Play3D (StartPlayIndex, StartPlayIsLoop);
			} else {
				Play (StartPlayIndex, StartPlayIsLoop);
			}
		}
	}

	void Update()
	{

		// 3Dボイス再生キューがあるならば、再生する
		if( m_queVoice.Count > 0 && !m_kVoiceSource.isPlaying)
		{
			AudioClip kClip = m_queVoice.Dequeue();

			this.Play3DVoice (kClip, false, bPlayQueing: false);
		}

	}

	/// <summary>
	/// サウンド再生
	/// </summary>
	public void Play(int iIndex, bool bLoop)
	{
		if( m_kSource.isPlaying )
		{
			m_kSource.Stop();
		}

		m_kSource.clip = clips[iIndex];
		m_kSource.loop = bLoop;
		m_kSource.spatialBlend = 0.0f;
		m_kSource.rolloffMode = AudioRolloffMode.Logarithmic;
		m_kSource.volume = SoundManager.m_fUISoundVolume;
		m_kSource.Play();

	}

	/// <summary>
	/// 3D音再生
	/// </summary>
	public void Play3D(int iIndex, bool bLoop)
	{

		if (clips == null) {
			return;
		}

		if( m_kSource.isPlaying )
		{
			m_kSource.Stop();
		}

		// 範囲外におとなしく再生を抜けます
		if (iIndex < 0 || iIndex >= clips.Length) {
			return;
		}

		m_kSource.clip = clips[iIndex];
		m_kSource.loop = bLoop;
		m_kSource.spatialBlend = 1.0f;
		m_kSource.rolloffMode = AudioRolloffMode.Linear;
		m_kSource.volume = SoundManager.m_fUISoundVolume;
		// Distances are scaled by GlobalConstant.g_fPlaceScale; with the defaults 0.01 and 40 and
		// a scale of 2, the sound is at full volume within 0.02 and fades linearly to silence at
		// 80.
		m_kSource.minDistance = _fMinDistance * GlobalConstant.g_fPlaceScale;
		m_kSource.maxDistance = _fMaxDistance * GlobalConstant.g_fPlaceScale;
		m_kSource.Play();

	}

	/// <summary>
	/// サウンド再生
	/// パブリシティ用。サウンド指定
	/// </summary>
	public void Play( AudioClip kClip, bool bLoop )
	{
		if( m_kSource.isPlaying )
		{
			m_kSource.Stop();
		}

		m_kSource.clip = kClip;
		m_kSource.loop = bLoop;
		m_kSource.spatialBlend = 0.0f;
		m_kSource.rolloffMode = AudioRolloffMode.Logarithmic;
		m_kSource.volume = SoundManager.m_fUISoundVolume;
		m_kSource.Play();

	}

	/// <summary>
	/// 3D音再生
	/// </summary>
	public void Play3D(AudioClip kClip, bool bLoop, bool bPlayReturn = false)
	{
		if( m_kSource.isPlaying )
		{
			// With bPlayReturn set, a sound that is already playing is kept and the new clip is
			// dropped.
			if( bPlayReturn )
			{
				return;
			}

			m_kSource.Stop();
		}

		m_kSource.clip = kClip;
		m_kSource.loop = bLoop;
		m_kSource.spatialBlend = 1.0f;
		m_kSource.rolloffMode = AudioRolloffMode.Linear;
		m_kSource.minDistance = _fMinDistance * GlobalConstant.g_fPlaceScale;
		m_kSource.maxDistance = _fMaxDistance * GlobalConstant.g_fPlaceScale;
		m_kSource.volume = SoundManager.m_fUISoundVolume;
		m_kSource.Play();
	}

	public void Play3DVoice(AudioClip kClip, bool bLoop, bool bPlayReturn = false, bool bPlayQueing = false)
	{

		if ( m_kVoiceSource.isPlaying )
		{
			// bPlayReturn is checked before bPlayQueing, so with both set the clip is dropped, not
			// queued.
			if( bPlayReturn )
			{
				return;
			}

			if (bPlayQueing) {
				m_queVoice.Enqueue (kClip);
				return;
			}

			m_kVoiceSource.Stop ();
		} 

		m_kVoiceSource.clip = kClip;
		m_kVoiceSource.loop = bLoop;
		m_kVoiceSource.spatialBlend = 1.0f;
		m_kVoiceSource.rolloffMode = AudioRolloffMode.Linear;
		m_kVoiceSource.minDistance = _fMinDistance * GlobalConstant.g_fPlaceScale;
		m_kVoiceSource.maxDistance = _fMaxDistance * GlobalConstant.g_fPlaceScale;
		m_kVoiceSource.volume = SoundManager.m_fUISoundVolume;
		m_kVoiceSource.Play();
	}
		
	/// <summary>
	/// サウンド停止
	/// </summary>
	public void Stop()
	{
		// Only the effect source stops; voice playback and queued voices continue.
		m_kSource.Stop();
	}

	/// <summary>
	/// サウンド再生しているか
	/// </summary>
	/// <returns><c>true</c>, if play was ised, <c>false</c> otherwise.</returns>
	public bool IsPlay()
	{
		// Reports only the effect source, so a playing voice is not counted.
		if (m_kSource != null) {
			return m_kSource.isPlaying;
		}

		return false;
	}

}
