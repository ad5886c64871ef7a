/*
 * Starts or stops every particle system under the nearest EffectSettings whenever its IsVisible
 * flag changes.
 */
using UnityEngine;

public class FadeInOutParticles : MonoBehaviour
{
    private EffectSettings effectSettings;
    private ParticleSystem[] particles;

    private bool oldVisibleStat;

    private void GetEffectSettingsComponent(Transform tr)
    {
        // Walks up one parent at a time, searching each parent's whole subtree, until an
        // EffectSettings is found; Start needs it found, as a null result makes its next line
        // throw.
        var parent = tr.parent;
        if (parent != null)
        {
            // Search in all children of the parent
            effectSettings = parent.GetComponentInChildren<EffectSettings>();
            if (effectSettings == null)
            {
                // Recursive call
                GetEffectSettingsComponent(parent.transform);
            }
        }
    }


    // ReSharper disable once UnusedMember.Local
    private void Start()
    {
        GetEffectSettingsComponent(transform);
        particles = effectSettings.GetComponentsInChildren<ParticleSystem>();

        oldVisibleStat = effectSettings.IsVisible;
    }

    // ReSharper disable once UnusedMember.Local
    private void Update()
    {
        // Acts only on a change since the previous frame: becoming visible plays and enables
        // emission, becoming hidden stops and disables it; the stored state is updated every
        // frame.
        if (effectSettings.IsVisible != oldVisibleStat)
        {
            if (effectSettings.IsVisible)
            {
                foreach (ParticleSystem ps in particles)
                {
                    if (effectSettings.IsVisible)
                    {
                        ps.Play();
                        ps.enableEmission = true;
                    }
                }
            }
            else
            {
                foreach (ParticleSystem ps in particles)
                {
                    if (!effectSettings.IsVisible)
                    {
                        ps.Stop();
                        ps.enableEmission = false;
                    }
                }
            }
        }

        oldVisibleStat = effectSettings.IsVisible;
    }

}
