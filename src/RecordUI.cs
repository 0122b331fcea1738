/*
 * Drives a record button that starts and stops a screen recording through ServiceManager and
 * reflects the state in a label, an icon and a pulse tween. The shared RecvGlobalData.m_bRecord
 * flag decides whether a click starts or stops, and in this class only a successful start sets it.
 * m_bRecordTry blocks clicks while a request is pending. After a stop result, m_bRecordReady
 * blocks them for three seconds while the message shows.
 */
using UnityEngine;
using System;

public class RecordUI : SingletonMono<RecordUI> {

	/// <summary>
	/// False during the cooldown after a stop result; Update sets it back once the timer passes
	/// three seconds.
	/// </summary>
	private bool m_bRecordReady = true;
	/// <summary>
	/// Set while a start or stop request awaits its callback, and cleared by every callback.
	/// </summary>
	private bool m_bRecordTry;
	private TweenScale m_twinScale;
	private UILabel m_labelOutput;
	private TimeHelper m_kRecordTimer;

	public bool FirstLabelSet = true;

	private UISprite m_kRecIcon;
	private UIButton m_kRecButton;


	protected void Awake()
	{
		if (Init() == false)
			return;

		// Recording state is reset when this singleton wakes, so a first click requests a start.
		Singleton<RecvGlobalData>.Instance.m_bRecord = false;
		m_twinScale = GetComponentInChildren<TweenScale>();
		
		m_labelOutput = transform.Find("Label").GetComponent<UILabel>();

		Transform trans_button = transform.Find("Voice");
		if (trans_button != null)
		{
			m_kRecIcon = trans_button.GetComponent<UISprite>();
			m_kRecButton = trans_button.GetComponent<UIButton>();
		}

		m_kRecordTimer = new TimeHelper(true, true);

		if (FirstLabelSet)
			m_labelOutput.text = StringManager.GetString( 20200009);
		else
			m_labelOutput.text = string.Empty;
	}

	void Start()
	{
		if (Singleton<RecvGlobalData>.Instance.m_bPreview == true)
			this.gameObject.SetActive(false);
		if (SingletonMono<WaterMark>.Instance != null)
			SingletonMono<WaterMark>.Instance.gameObject.SetActive (false);
	}

	void Update()
	{
		if (m_bRecordReady == false)
		{
			// Example: a stop result resets the timer at 0 s, and the first frame after 3 s
			// restores the idle label and re-enables clicks.
			if (m_kRecordTimer.GetElapsedTime() > 3.0f)
			{
				if (FirstLabelSet)
					m_labelOutput.text = StringManager.GetString(20200009); // Ready
				else
					m_labelOutput.text = string.Empty;

				m_bRecordReady = true;
			}
		}
	}

	public void OnRecordButtonClick()
	{
		if (m_bRecordReady == false)
			return;

		if (m_bRecordTry == true)
			return;

		m_bRecordTry = true;

		bool bRecord = Singleton<RecvGlobalData>.Instance.m_bRecord;
		// XOR with true inverts the flag: when not recording this requests a start, and when
		// recording it requests a stop.
		bRecord = bRecord ^ true;

		if (bRecord == true)
		{
            m_labelOutput.text = StringManager.GetString(20200011); // Recording...
            if (SingletonMonoDontDestroy<ServiceManager>.Instance != null)
            {
                // The output name carries the local date and time to the second.
                string strName = String.Format("BradevioWorld{0}.mp4", System.DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                SingletonMonoDontDestroy<ServiceManager>.Instance.RecordingStart(strName, 1, RecordSuccess, RecordError);
            }
		}
		else
		{
			SingletonMonoDontDestroy<ServiceManager>.Instance.RecordingStop(RecoredStopSuccess, RecoredStopError);

			// The UI resets right away without waiting for the stop callback; m_bRecord is still
			// true here, so StopRecordUI does not return early.
			StopRecordUI();
		}
	}

	public void StopRecordUI()
	{
		// Does nothing unless m_bRecord is set, which in this class happens only in RecordSuccess.
		if (Singleton<RecvGlobalData>.Instance.m_bRecord == false)
			return;

		m_twinScale.enabled = false;
		if (FirstLabelSet)
			m_labelOutput.text = StringManager.GetString(20200009); // Ready
		else
			m_labelOutput.text = string.Empty;

		m_kRecIcon.spriteName = "common_btn_record";
		m_kRecButton.normalSprite = "common_btn_record";
		if (SingletonMono<WaterMark>.Instance != null)
			SingletonMono<WaterMark>.Instance.gameObject.SetActive (false);
		SingletonMono<TopMenu>.Instance.gameObject.SetActive (true);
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
		m_twinScale.enabled = true;
		m_twinScale.PlayForward();
		m_labelOutput.text = StringManager.GetString(20200010); // Recording Start.

		// Only a confirmed start marks recording as active; a failed start leaves the flag false.
		Singleton<RecvGlobalData>.Instance.m_bRecord = true;
		SingletonMonoDontDestroy<SoundManager>.Instance.BGMReplay();

		m_kRecIcon.spriteName = "common_btn_recordstop";
		m_kRecButton.normalSprite = "common_btn_recordstop";

		GlobalConstant.ShowPlane (false);
		SingletonMono<TopMenu>.Instance.gameObject.SetActive (false);
		if (SingletonMono<WaterMark>.Instance != null)
			SingletonMono<WaterMark>.Instance.gameObject.SetActive (true);
		if (SingletonMono<ScalePanel>.Instance != null)
			SingletonMono<ScalePanel>.Instance.Hide ();
	}

	void RecoredStopError()
	{
		m_bRecordTry = false;
		m_bRecordReady = false;
		// Starts the three-second cooldown watched by Update, during which the failure message
		// stays visible.
		m_kRecordTimer.Reset();
		m_labelOutput.text = StringManager.GetString(20200013); // Recoding Stop Fail.
		Singleton<RecvGlobalData>.Instance.m_bRecord = false;
	}

	void RecoredStopSuccess()
	{
		m_bRecordTry = false;
		m_bRecordReady = false;
		m_kRecordTimer.Reset();
		m_labelOutput.text = StringManager.GetString(20200012); // Save Complete.
		Singleton<RecvGlobalData>.Instance.m_bRecord = false;
	}
}
