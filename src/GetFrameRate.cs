using UnityEngine;

public class GetFrameRate : MonoBehaviour
{
    float fFrameRate;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Instantaneous rate from the last frame, not averaged: a 0.02 s frame reads 50.
        fFrameRate = (1.0f / Time.deltaTime);
    }

    void OnGUI()
    {
        GUIStyle guiStyle = new GUIStyle();
        guiStyle.fontSize = 20;
        GUI.Label(new Rect(100f, 100f, 200f, 50f), "FPS : " + fFrameRate, guiStyle);
    }
}
