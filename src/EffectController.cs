/*
 * Plays particle and sound effects timed to an Animation component's clips: Start adds events to
 * the Take 001 clip for emit1 and wav1 and to Take 002 for emit2 and wav2, each firing at its
 * delay in seconds and calling the matching play method by name. Fields left null get no event.
 * Update replays Take 001 on Space or a new first touch and queues Take 000 after it with a 0.3
 * second fade.
 */
using UnityEngine;

public class EffectController : MonoBehaviour {

  public ParticleEmitter emit1;
  public float emit1Delay;
  public AudioSource wav1;
  public float wav1Delay;
  public ParticleEmitter emit2;
  public float emit2Delay;
  public AudioSource wav2;
  public float wav2Delay;

  void Start () {    
    if (emit1!=null)
    {
      AnimationEvent emit1Event  = new AnimationEvent();
      emit1Event.functionName = "playEmit1";
      emit1Event.time = emit1Delay;
      GetComponent<Animation>()["Take 001"].clip.AddEvent(emit1Event);
    }

    if (wav1!=null)
    {
      AnimationEvent wav1Event  = new AnimationEvent();
      wav1Event.functionName = "playWav1";
      wav1Event.time = wav1Delay;
      GetComponent<Animation>()["Take 001"].clip.AddEvent(wav1Event);
    }
    if (emit2!=null)
    {
      AnimationEvent emit2Event  = new AnimationEvent();
      emit2Event.functionName = "playEmit2";
      emit2Event.time = emit2Delay;
      GetComponent<Animation>()["Take 002"].clip.AddEvent(emit2Event);
    }
    if (wav2!=null)
    {
      AnimationEvent wav2Event  = new AnimationEvent();
      wav2Event.functionName = "playWav2";
      wav2Event.time = wav2Delay;
      GetComponent<Animation>()["Take 002"].clip.AddEvent(wav2Event);
    }
  }

  void playWav1(AnimationEvent animEvent) {
    wav1.Play();
  }

  void playEmit1(AnimationEvent animEvent) {
    emit1.Emit(1);
  }

  void playWav2(AnimationEvent animEvent) {
    wav2.Play();
  }

  void playEmit2(AnimationEvent animEvent) {
    emit2.Emit(1);
  }
  void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GetComponent<Animation>().CrossFade("Take 001");
            GetComponent<Animation>().CrossFadeQueued("Take 000", 0.3f, QueueMode.CompleteOthers);
        }
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            GetComponent<Animation>().CrossFade("Take 001");
            GetComponent<Animation>().CrossFadeQueued("Take 000", 0.3f, QueueMode.CompleteOthers);
        }
    }

  
  //算法调用
  void TriggerMotion()
  {
    Renderer[] renderers = GetComponentsInChildren<Renderer>();
    foreach (var childRenderer in renderers)
    {
      // Returns if any child renderer is disabled, so the motion plays only when every renderer is
      // shown; it then cross-fades to Take 001 and queues the component's default clip.
      if (!childRenderer.enabled)
      {
        return;
      }
    }

    GetComponent<Animation>().CrossFade("Take 001");
    GetComponent<Animation>().CrossFadeQueued(GetComponent<Animation>().clip.name);
  }
}
