using UnityEngine;

/// <summary>
/// Shows the particles of the ParticleSystem on the same GameObject inside the UI canvas.
/// ProgressBarView plays or stops that ParticleSystem and enables or disables this component with it.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class UIParticleSystem : MonoBehaviour {
}
