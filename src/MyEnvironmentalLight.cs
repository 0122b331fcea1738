/*
 * Each frame, turns ARCore's pixel intensity estimate into a scale capped at 1 and publishes it as
 * the global shader float _GlobalLightEstimation. ExecuteInEditMode also runs it in the editor.
 */
using UnityEngine;
using GoogleARCore;


[ExecuteInEditMode]
public class MyEnvironmentalLight : MonoBehaviour
{
    public float g_fEditorColorScale = 1.0f;

    public static float g_fColorScale = 1.0f; 
    public MyEnvironmentalLight()
    {
    }

    public void Update()
    {
        // Invalid estimates leave the last published value in place.
        if (Frame.LightEstimate.State != LightEstimateState.Valid)
        {
            return;
        }
        // Below 1 the scale is linear: a pixel intensity of 0.09 gives 0.5 here and a scale of
        // 0.4.
        float fIntensity = Frame.LightEstimate.PixelIntensity / 0.18f;
        float fColorScale = 1.0f;
        if (fIntensity < 1.0f)
        {
            fColorScale = fIntensity * 0.8f;
        }
        else
        {
            float fSteepness = 1.0f;
            // With fSteepness = 1, fGain = 1.6: fIntensity = 1 gives 0.8 on both branches, and
            // fColorScale reaches the cap of 1 near fIntensity = 1.67.
            float fGain = (fSteepness + 1.0f) / fSteepness * 0.8f;
            fColorScale = fGain * (1.0f - 1.0f / (fSteepness * fIntensity + 1.0f));
        }
        if (fColorScale > 1.0f)
        {
            fColorScale = 1.0f;
        }
        Shader.SetGlobalFloat("_GlobalLightEstimation", fColorScale);
    }
}
