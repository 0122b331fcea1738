/*
 * Holds static screen settings and an offline-play switch that starts on: a 720 by 1280 default
 * size, plus device default and full-screen sizes that stay zero until something assigns them.
 */
using UnityEngine;


public class GlobalVersionDefine
{
    //기본 응용프로그램 screen 설정 값
    public static int g_iDefaultScreenWidth = 720;
    public static int g_iDefaultScreenHeight = 1280;


    //////////////////////////////////////////////////////////////////////////////
    public static int g_iDeviceDefaultScreenWidth;
    public static int g_iDeviceDefaultScreenHeight;


    public static int g_iDeviceFullScreenWidth;
    public static int g_iDeviceFullScreenHeight;


	//오프라인 플레이 기능
	public static bool g_bOfflinePlay = true;
}
