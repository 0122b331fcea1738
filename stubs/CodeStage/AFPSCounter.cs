// Replacement of the Advanced FPS Counter: the scene counter; only switches and the forced frame rate.
using CodeStage.AdvancedFPSCounter.CountersData;
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter.CountersData
{
    public class FPSCounterData { public bool Enabled { get; set; } = true; }

    public class MemoryCounterData { public bool Enabled { get; set; } = true; }
}

namespace CodeStage.AdvancedFPSCounter
{
    /// <summary>
    /// Nothing is measured or drawn here; the real counter samples frame rate and memory and shows
    /// them on screen.
    /// </summary>
    public class AFPSCounter : MonoBehaviour
    {
        public static AFPSCounter Instance { get; private set; }

        public FPSCounterData fpsCounter = new FPSCounterData();
        public MemoryCounterData memoryCounter = new MemoryCounterData();
        int m_forcedFrameRate = -1;

        public int ForcedFrameRate
        {
            get { return m_forcedFrameRate; }
            set { m_forcedFrameRate = value; Application.targetFrameRate = value; }
        }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if ((object)Instance == this)
                Instance = null;
        }
    }
}
