/*
 * Shows two particle effects: a hit circle placed at a tapped point for a set time, and a pair of
 * spawn effects cloned around the current animal. ShowHitCircle restarts its coroutine, so a new
 * hit moves the circle and restarts the hide timer. ShowSpawnEffect moves ptcSpawnRoot under the
 * given parent, then swaps the old spawn clones for new ones tinted with the next color in
 * colorSpawnFx.
 */
using UnityEngine;
using System.Collections;

public class MyParticleMgr : MonoBehaviour
{
    public static MyParticleMgr Instance { get; private set; }

    [SerializeField]
    private Transform particleHitCircle;

    [SerializeField]
    private Transform ptcSpawnRoot;

    [SerializeField]
    private GameObject effectobj1, effectobj0;

    [SerializeField]
    private Color[] colorSpawnFx;

    float hideDelayTime;
    Vector3 hitPos;
    Transform hitCircleParent;

    void  Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        particleHitCircle.gameObject.SetActive(false);
    }

    public void ShowHitCircle(float hideDelayTime, Vector3 hitPos, Transform trsParent)
    {
        // Stopping by name works only because the coroutine is also started by name below.
        StopCoroutine("ShowCircle");
        this.hitPos = hitPos;
        this.hideDelayTime = hideDelayTime;
        hitCircleParent = trsParent;
        StartCoroutine("ShowCircle");
    }

    IEnumerator ShowCircle()
    {
        yield return null;

        particleHitCircle.parent = hitCircleParent;
        particleHitCircle.position = hitPos;
        // After the circle is placed at hitPos in world space, its local Y is forced to 0.1, so it
        // sits just above the parent's origin plane.
        Vector3 pos = particleHitCircle.localPosition;
        pos.y = 0.1f;
        particleHitCircle.localPosition = pos;
        particleHitCircle.localRotation = Quaternion.identity;
        particleHitCircle.gameObject.SetActive(true);
        yield return new WaitForSeconds(hideDelayTime);
        particleHitCircle.gameObject.SetActive(false);
    }

    int indexColor;
    GameObject NewEffectobj1, NewEffectobj0;

    /// <summary>
    /// 动物入场特效
    /// </summary>
    public void ShowSpawnEffect(Transform trsParent)
    {
        ptcSpawnRoot.parent = trsParent;
        //特效竖着的区域位图远处的相机会看不到，所以要挪过来.
        ptcSpawnRoot.localPosition = MyOffcard.Instance.IsOffcard ? new Vector3(0, -20, -40) : Vector3.zero;
        ShowStartEffect();
    }

    void ShowStartEffect()
    {
        LostEffectFx();
        Transform trsAnimal = Main.Instance.CurrentAnimal.transform;

        Color spawnColor = colorSpawnFx[indexColor];
        // Colors cycle with alpha fixed at 0.6. With three entries, successive calls use 0, 1, 2,
        // 0 and so on. An empty array throws here.
        spawnColor.a = 0.6f;
        indexColor += 1;
        if (indexColor >= colorSpawnFx.Length)
        {
            indexColor = 0;
        }
        // Five equal keys give a constant color over the particles' life. The key array is written
        // onto the source objects before Instantiate, so the clones carry it.
        Color[] colorKeys = new Color[5] { spawnColor, spawnColor, spawnColor, spawnColor, spawnColor };
        ParticleAnimator PAnimator0 = effectobj0.GetComponent<ParticleAnimator>();
        PAnimator0.colorAnimation = colorKeys;
        NewEffectobj0 = Instantiate(effectobj0);
        NewEffectobj0.GetComponent<ParticleEmitter>().enabled = true;
        EffectFollow EF0 = NewEffectobj0.AddComponent<EffectFollow>();
        EF0.target = trsAnimal;
        NewEffectobj0.transform.parent = ptcSpawnRoot;

        ParticleAnimator PAnimator1 = effectobj1.GetComponent<ParticleAnimator>();
        PAnimator1.colorAnimation = colorKeys;
        NewEffectobj1 = Instantiate(effectobj1);
        NewEffectobj1.GetComponent<ParticleEmitter>().enabled = true;
        EffectFollow EF1 = NewEffectobj1.AddComponent<EffectFollow>();
        EF1.target = trsAnimal;
        NewEffectobj1.transform.parent = ptcSpawnRoot;
    }

    public void LostEffectFx()
    {
        if (NewEffectobj0 != null)
        {
            Destroy(NewEffectobj0);
            NewEffectobj0 = null;
        }
        if (NewEffectobj1 != null)
        {
            Destroy(NewEffectobj1);
            NewEffectobj1 = null;
        }
    }
}
