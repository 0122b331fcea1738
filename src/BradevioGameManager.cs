/*
 * Copies the inspector mode into the shared static g_eMode on Awake unless it is None; in Setup
 * mode, Start hands the camera target's Actor to ActorController.
 */
using UnityEngine;

public class BradevioGameManager : MonoBehaviour
{
	public  static GameMode g_eMode = GameMode.GameMode_Setup;
	[SerializeField]
	private GameMode eGameMode;

	void Awake()
	{
		if( eGameMode != GameMode.GameMode_None)
		{
			g_eMode = eGameMode;
		}
	}

	// Use this for initialization
	void Start ()
	{


		if(g_eMode == GameMode.GameMode_Setup)
		{
			SingletonMono<ActorController>.Instance.SetTarget( SingletonMono<CameraManager>.Instance.m_kTarget.GetComponent<Actor>() , false);
		}
	}
}
