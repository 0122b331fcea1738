/*
 * Finds the scene's UIManager on first Instance access and caches it for later calls.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	
	static UIManager ms_inst = null;

	public static UIManager Instance {
		get {
			if( ms_inst == null)			// singleton 변수가 초기화 되지 않았다면
				ms_inst = FindObjectOfType( typeof(UIManager)) as UIManager;

			return ms_inst;
		}
	}

	void OnDestory () {
		ms_inst = null;
	}
}
