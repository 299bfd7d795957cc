/*
 * Extension methods that read and change a ParticleSystem's emission settings, optionally across
 * its child systems.
 */
using UnityEngine;

public static class ParticleSystemExtension
{
    public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
    {
        // The emission module is a handle to the system, so setting a field on the local copy
        // changes the system itself.
        var emission = particleSystem.emission;
        emission.enabled = enabled;
    }
    
    public static float GetEmissionRate(this ParticleSystem particleSystem)
    {
        // Only the upper constant of the rate curve is read, which is the rate in constant mode.
        return particleSystem.emission.rateOverTime.constantMax;
    }
    
    public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
    {
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        // MinMaxCurve is a struct, so it is changed as a copy and assigned back for the change to
        // take effect.
        ParticleSystem.MinMaxCurve rate = emission.rateOverTime;
        rate.constantMax = emissionRate;
        emission.rateOverTime = rate;
    }
    
    /// <summary>
    /// Sets the state of particle emission.  Will start playing if true.
    /// </summary>
    /// <param name="particleSystem"></param>
    /// <param name="emit"></param>
    /// <param name="includeChildren">Whether or not to affect children particle systems</param>
    public static void SetEmit(this ParticleSystem particleSystem, bool emit, bool includeChildren)
    {
        if (includeChildren)
        {
            // The search includes inactive children and the system itself, which is skipped;
            // children are called with includeChildren false because nested ones are already in
            // the list.
            var systems = particleSystem.transform.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < systems.Length; i++)
            {
                if (systems[i] != particleSystem)
                    SetEmit(systems[i], emit, false);
            }
        }
        var emission = particleSystem.emission;
        emission.enabled = emit;
    }
}
