using UnityEngine;

/// <summary>
/// Flags for which particle properties get scaled; every option defaults to on.
/// </summary>
public class ParticleScalerOptions
{
    public bool shape = true;         // Scaling including the emitter subshape, emitter offset, and particle end size properties
    public bool velocity = true;      // Scaling regular and orbital velocities
    public bool clampVelocity = true; // Scaling clampVelocity parameters
    public bool force = true;         // Scaling gravity and wind force parameters
}
