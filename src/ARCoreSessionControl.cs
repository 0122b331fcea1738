using GoogleARCore.Examples.HelloAR;

/// <summary>
/// ARCoreSessionControl 単一クラス
/// </summary>
public class ARCoreSessionControl : SingletonMono<ARCoreSessionControl>
{
}
