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
        // Without a valid estimate this frame, the shader global keeps its previous value.
        if (Frame.LightEstimate.State != LightEstimateState.Valid)
        {
            return;
        }
        float h = Frame.LightEstimate.PixelIntensity / 0.18f;
        float c = 1.0f;
        if (h < 1.0f)
        {
            c = h * 0.8f;
        }
        else
        {
            float e = 1.0f;
            // With e = 1, p = 1.6: h = 1 gives 0.8 on both branches, and c reaches the cap of 1
            // near h = 1.67.
            float p = (e + 1.0f) / e * 0.8f;
            c = p * (1.0f - 1.0f / (e * h + 1.0f));
        }
        if (c > 1.0f)
        {
            c = 1.0f;
        }
        Shader.SetGlobalFloat("_GlobalLightEstimation", c);
    }
}
