using UnityEngine;

///여러 UIRoot와 카메라가 들어왔을 때 WindowManager에서도 UIRoot 찾을 수 있게 하기 위함.
///		이 스크립트가 붙어 있으면 맨처음 WindowManager에 UIRoot를 줌.
public class UIRootSetter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The UI camera is looked for among this object and its children, so it may be null.
        UIRoot kUIRoot = GetComponent<UIRoot>();
        Camera kCamera = GetComponentInChildren<Camera>();

        if (kUIRoot != null)
        {
            // When no WindowManager exists yet one is created here, so the first UIRoot with this
            // script is always handed over.
            if (SingletonMonoDontDestroy<WindowManager>.Instance != null)
            {
                SingletonMonoDontDestroy<WindowManager>.Instance.SetUIRoot(kUIRoot, kCamera);
            }
            else
            {
                GameObject kWindowManager = new GameObject("WindowManager");

                WindowManager kWindowManagerInstance = kWindowManager.AddComponent<WindowManager>();
                kWindowManagerInstance.SetUIRoot(kUIRoot, kCamera);
            }
        }
    }
}
