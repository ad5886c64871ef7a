using UnityEngine;

/// <summary>
/// Sits on a vehicle model's first child, beside its Animator. The vehicle's name and voice
/// AudioSource are on the MyAnimal above it.
/// </summary>
public class AnimatorCtl_vehicles : MonoBehaviour
{
    public void PlayStartVoice()
    {
        MyAnimal animal = GetComponentInParent<MyAnimal>();
        if (animal == null || Sound_vehicles.Instance == null)
        {
            return;
        }

        AudioSource audioVoice = animal.GetComponent<AudioSource>();
        if (audioVoice == null)
        {
            return;
        }

        AudioClip clip = Sound_vehicles.Instance.GetAudioClip(animal.gameObject.name, 1);
        if (clip == null)
        {
            return;
        }

        // A one-shot, so the name voice MyAnimal started on this source goes on.
        audioVoice.PlayOneShot(clip);
    }
}
