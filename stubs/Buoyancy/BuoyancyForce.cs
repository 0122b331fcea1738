// Stand-in for the buoyancy toolkit: keeps its collider and fluid volume; no simulation.
using UnityEngine;

namespace BuoyancyToolkit
{
    public class FluidVolume : MonoBehaviour
    {
    }

    public class BuoyancyForce : MonoBehaviour
    {
        public Collider BuoyancyCollider { get; set; }
        public FluidVolume FluidVolume { get; set; }
    }
}
