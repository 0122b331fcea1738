using UnityEngine;


public class GlobalConstant
{
    ///////////////////////////////////////////////////////
    //Editor Mode

    //Editor Mode 공간 터치했을 때 Reset 함수 호출 대기 시간
    public static float g_fEditorModeResetSec = 0.5f;



    /// <summary>
    /// A scale of 1.0 leaves placed content at its authored size.
    /// </summary>
    public static float g_fPlaceScale = 1.0f;//place모드에서의 크기 조절 계수
	//평면을 보여줄지 여부를 정한다. Test의 경우 true
	public static bool g_bShowTrackedPlaneShow = true;

    public static void TogglePlaneShow()
    {
        //초기값이 어떤게 되던 그 값을 반대로 한다.
        g_bShowTrackedPlaneShow ^= true;
    }

    public static void ShowPlane(bool bValue)
    {
        g_bShowTrackedPlaneShow = bValue;
    }
    ///////////////////////////////////////////////////////
}
