/*
 * Runs the same start/stop flow as RecordUI: the shared RecvGlobalData.m_bRecord flag, the
 * pending-request guard and the three-second cooldown. It adds a position tween on its own object
 * and hides the character menu while recording. UIRecordStart and UIRecordStop hold the show/hide
 * work. The start success callback calls the first; the stop click, both stop callbacks and the
 * end of the cooldown call the second. The pulse tween may be absent, so every use of it is
 * null-checked.
 */
using UnityEngine;
using System;

public class RecordUIAR : SingletonMono<RecordUIAR> {
	
	private bool m_bRecordReady = true;
	private bool m_bRecordTry;
	private TweenScale m_twinScale;
	private UILabel m_labelOutput;
	private TimeHelper m_kRecordTimer;
	/// <summary>
	/// A TweenPosition on this object itself, not a child; it moves the panel away while recording
	/// and back afterwards.
	/// </summary>
	private TweenPosition m_hideTween;

	public bool FirstLabelSet = true;

	private UISprite m_kRecIcon;
	private UIButton m_kRecButton;

	
	protected void Awake()
	{
		if (Init() == false)
			return;

		Singleton<RecvGlobalData>.Instance.m_bRecord = false;
		m_twinScale = GetComponentInChildren<TweenScale>();

		// The pulse stays off until a start succeeds.
		if (m_twinScale != null)
			m_twinScale.enabled = false;

		m_labelOutput = transform.Find("Label").GetComponent<UILabel>();
		
		m_kRecordTimer = new TimeHelper(true, true);

		Transform trans_button = transform.Find("Voice");
		if (trans_button != null)
		{
			m_kRecIcon = trans_button.GetComponent<UISprite>();
			m_kRecButton = trans_button.GetComponent<UIButton>();
		}

		if (FirstLabelSet)
			m_labelOutput.text = StringManager.GetString(20200009);
		else
			m_labelOutput.text = string.Empty;

		m_hideTween = GetComponent<TweenPosition>();
	}
	
	void Start()
	{
		if (SingletonMono<WaterMark>.Instance != null)
			SingletonMono<WaterMark>.Instance.gameObject.SetActive (false);
	}

	
	void Update()
	{
		if (m_bRecordReady == false)
		{
			if (m_kRecordTimer.GetElapsedTime() > 3.0f)
			{
				if (FirstLabelSet)
					m_labelOutput.text = StringManager.GetString(20200009); // Ready
				else
					m_labelOutput.text = string.Empty;

				m_bRecordReady = true;
				// When the cooldown ends, the UI is restored once more, after the stop callback
				// has already done so.
				UIRecordStop();
			}
		}
	}

	void UIRecordStart()
	{
		m_hideTween.enabled = true;
		m_hideTween.PlayForward();

		if (SingletonMono<CharMenuRoot>.Instance != null)
			SingletonMono<CharMenuRoot>.Instance.Hide();

		m_kRecIcon.spriteName = "common_btn_recordstop";
		m_kRecButton.normalSprite = "common_btn_recordstop";
		
		SingletonMono<TopMenu>.Instance.gameObject.SetActive(false);
		
		GlobalConstant.ShowPlane(false);
		
		if (SingletonMono<WaterMark>.Instance != null)
			SingletonMono<WaterMark>.Instance.gameObject.SetActive (true);
	}

	void UIRecordStop()
	{
		m_hideTween.enabled = false;
		m_hideTween.PlayReverse();
		
		if (SingletonMono<CharMenuRoot>.Instance != null)
			SingletonMono<CharMenuRoot>.Instance.Show();

		
		m_kRecIcon.spriteName = "common_btn_record";
		m_kRecButton.normalSprite = "common_btn_record";
		SingletonMono<TopMenu>.Instance.gameObject.SetActive (true);
		if (SingletonMono<WaterMark>.Instance != null)
			SingletonMono<WaterMark>.Instance.gameObject.SetActive (false);
	}

	public void OnRecordButtonClick()
	{
		if (m_bRecordReady == false)
			return;
		
		if (m_bRecordTry == true)
			return;
		
		m_bRecordTry = true;
		
		bool bRecord = Singleton<RecvGlobalData>.Instance.m_bRecord;
		// Inverts the shared flag to choose between a start request and a stop request.
		bRecord = bRecord ^ true;
		
		if (bRecord == true)
		{
			// With FirstLabelSet off, the label is left unchanged when a start is requested.
			if (FirstLabelSet)
				m_labelOutput.text = StringManager.GetString(20200011); // Recording...
			
            if (SingletonMonoDontDestroy<ServiceManager>.Instance != null)
            {
                string strName = String.Format("BradevioWorld{0}.mp4", System.DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                SingletonMonoDontDestroy<ServiceManager>.Instance.RecordingStart(strName, 1, RecordSuccess, RecordError);
            }
		}
		else
		{
			SingletonMonoDontDestroy<ServiceManager>.Instance.RecordingStop(RecoredStopSuccess, RecoredStopError);
			
			// Runs before the stop callback, while m_bRecord is still true, so the UI resets
			// immediately; the stop callbacks then call UIRecordStop again.
			StopRecordUI();
		}
	}
	
	public void StopRecordUI()
	{
		if (Singleton<RecvGlobalData>.Instance.m_bRecord == false)
			return;

		if (m_twinScale != null)
			m_twinScale.enabled = false;

		if (FirstLabelSet)
			m_labelOutput.text = StringManager.GetString(20200009); // Ready
		else
			m_labelOutput.text = string.Empty;

		UIRecordStop();
	}
	
	void RecordError()
	{
		m_bRecordTry = false;
		// The start failed before recording, so StopRecordUI leaves the label as it is.
		if (FirstLabelSet)
			m_labelOutput.text = StringManager.GetString(20200009); // Ready
		else
			m_labelOutput.text = string.Empty;
		StopRecordUI();
	}
	
	
	void RecordSuccess()
	{
		m_bRecordTry = false;
		if (m_twinScale != null)
		{
			m_twinScale.enabled = true;
			m_twinScale.PlayForward();
		}
		
		if (FirstLabelSet)
			m_labelOutput.text = StringManager.GetString(20200010); // Recording Start.
		
		// Set only after the service confirms the start; until then, further clicks are blocked by
		// m_bRecordTry.
		Singleton<RecvGlobalData>.Instance.m_bRecord = true;
		SingletonMonoDontDestroy<SoundManager>.Instance.BGMReplay();

		UIRecordStart();
	}
	
	void RecoredStopError()
	{
		m_bRecordTry = false;
		// Begins the three-second cooldown; when it ends, Update re-enables the button and
		// restores the label.
		m_bRecordReady = false;
		m_kRecordTimer.Reset();
		m_labelOutput.text = StringManager.GetString(20200013); // Recoding Stop Fail.
		Singleton<RecvGlobalData>.Instance.m_bRecord = false;

		UIRecordStop();
	}
	
	void RecoredStopSuccess()
	{
		m_bRecordTry = false;
		m_bRecordReady = false;
		m_kRecordTimer.Reset();
		m_labelOutput.text = StringManager.GetString(20200012); // Save Complete.
		Singleton<RecvGlobalData>.Instance.m_bRecord = false;

		UIRecordStop();
	}
}
