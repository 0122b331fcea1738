/*
 * Handles the AR scene's shared buttons: grid and floor toggles, actor position reset and a scale
 * slider. Showing the slider resets its timer. Each slider change rescales the stage through
 * GlobalConstant, ARController_Toy_Base and ActorManager and arms a timeout. Update then hides the
 * slider and clears the selected BackMenuItem once more than ten seconds pass. The reset and floor
 * buttons do nothing while ARController_Toy_Base.ms_bFirstNaverPosition is set.
 */
using UnityEngine;

public class CommonButtonHandler : MonoBehaviour
{
	private static CommonButtonHandler kInst;
	/// <summary>
	/// Falls back to a scene search when Awake has not yet stored an instance.
	/// </summary>
	public static CommonButtonHandler Instance	
	{
		get
		{
			if( kInst == null )
			{
				kInst = FindObjectOfType(typeof(CommonButtonHandler)) as CommonButtonHandler;
			}
			return kInst;
		}
	}

	private UIPanel rootPanel;
	public UISlider scaleSlider;
	public UISprite floorSprite;

	private bool m_bShowFloor	= true;
	private TimeHelper	m_kScaleTimer;
	private bool m_bScaleSliderTimeCheck;

	void OnDestory()
	{
		kInst = null;
	}

	void Awake()
	{
		kInst = this;

		rootPanel = GetComponent<UIPanel>();

		if (m_kScaleTimer == null)
		{
			m_kScaleTimer = new TimeHelper(true, true);
		}

	}

	void Start()
	{
		HideScaleSlide();
	}

	void Update()
	{
		// Auto-hide needs the check to be armed, first placement to be finished and more than ten
		// seconds on the timer; it disarms itself, so it runs once per arming.
		if (m_bScaleSliderTimeCheck && ARController_Toy_Base.ms_bFirstNaverPosition == false && m_kScaleTimer.GetElapsedTime() > 10.0f)
		{
			m_bScaleSliderTimeCheck = false;

			HideScaleSlide();

			if (BackMenuItem.m_OldItem != null)
			{
				BackMenuItem.m_OldItem.DeSelect();
				BackMenuItem.m_OldItem = null;
				ARController_Toy_Base.ms_iChoiseBack = -1;
			}
		}
	}

	public void OnClick_Grid()
	{
		GlobalConstant.TogglePlaneShow();
    }

	public void OnClick_ResetPos()
	{
		if (ARController_Toy_Base.ms_bFirstNaverPosition == true)
			return;

		// Reset is skipped while ActorManager reports STATE_SPAWN; otherwise positions are
		// reloaded from the initial unit file and saved at once.
		if (ActorManager.GetExistState(UNITSTATE.STATE_SPAWN) == true)
			return;

		ActorManager.Load(ActorManager.ms_unitInitFileName, true);
		ActorManager.Save();
	}

	public void OnClick_Floor()
	{
		if (ARController_Toy_Base.ms_bFirstNaverPosition == true)
			return;

		m_bShowFloor ^= true;
		if( ARController_Toy_Base.ms_inst != null )
		{
			ARController_Toy_Base.ms_inst.FloorShow(m_bShowFloor);
		}
	}

	public void OnClick_Hide()
	{
		HideScaleSlide();

		if (BackMenuItem.m_OldItem != null)
		{
			BackMenuItem.m_OldItem.DeSelect();
			BackMenuItem.m_OldItem = null;
		}
		ARController_Toy_Base.ms_iChoiseBack = -1;
	}

	public void ShowScaleSlide()
	{
		if (m_kScaleTimer != null)
		{
			m_kScaleTimer.Reset();
		}
		else
		{
			m_kScaleTimer = new TimeHelper(true, true);
		}

		ScalePanel.Instance.Show();

		if (ARBaloonHelper.Instance != null && RecvGlobalData.Instance.m_bRecord == false)
		{
			ARBaloonHelper.Instance.gameObject.SetActive(true);
			ARBaloonHelper.Instance.SetLabelText(StringManager.GetString(20200040)); // 우측 동그라미를 움직여 크기를 변경해보세요.
		}
	}

	public void HideScaleSlide()
	{
		ScalePanel.Instance.Hide();

		if (ARBaloonHelper.Instance != null)
		{
			ARBaloonHelper.Instance.gameObject.SetActive(false);
		}
	}

	public void ScaleSliderTimeCheck(bool bLabelSet)
	{
		if (m_kScaleTimer != null)
		{
			m_kScaleTimer.Reset();
		}

		m_bScaleSliderTimeCheck = true;

		if (bLabelSet)
		{
			ARBaloonHelper.Instance.SetLabelText(StringManager.GetString(20200041));
		}
	}

	public void ChangeScaleSlider()
	{
		if (ARController_Toy_Base.ms_inst != null && ARController_Toy_Base.ms_inst.GetEditorMode() == true)
			return;

		m_kScaleTimer.Reset();
		if (scaleSlider != null)
		{
			// The slider's 0 to 1 value maps to half that scale with a floor of 0.03; for example,
			// 0.4 gives 0.2, and 0.04 gives 0.02, which is raised to 0.03.
			float fChangeScale = scaleSlider.value * 0.5f;
			if (fChangeScale < 0.03f)
				fChangeScale = 0.03f;

			GlobalConstant.g_fPlaceScale = fChangeScale;
			if (ARController_Toy_Base.ms_inst != null)
			{
				ARController_Toy_Base.ms_inst.StageScale(fChangeScale);
			}
			ActorManager.ToysInFXScale();

			ScaleSliderTimeCheck(false);
		}
	}
}
