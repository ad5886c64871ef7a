/*
 * Drives one model placed under a tracked marker. Awake caches the model's movement and animation
 * controllers and its parent marker, then deactivates the model, and a language-specific clip from
 * Resources plays each time the model is enabled. A separate delayed introduction clip plays
 * through the AudioSource on Main.Instance, which every model shares, via a coroutine started by
 * name so that StopIntroduce can cancel it. InitTransform, chosen by scene type, resets the
 * MoveCtlBase child to identity and then places and scales this object from its GameObject name,
 * which must match a member of the matching name enum. Both audio paths also build their Resources
 * paths from that name.
 */
using UnityEngine;
using System.Collections;
using System;

public class MyAnimal : MonoBehaviour
{
    /// <summary>
    /// Each name enum starts its real members at 0 after unknow = -1, so count equals the number of
    /// real members, 16 in each enum. InitTransform_land parses gameObject.name into this type, so
    /// object names must match these members exactly, case included.
    /// </summary>
    public enum AnimalName_land
    {
        unknow = -1,
        xingxing,
        xiong,
        shizi,
        laohu,
        beijixiong,
        haishi,
        changjinglu,
        houzi,
        xiniu,
        daxiang,
        haixiang,
        qie,
        kongque,
        xiongmao,
        tuoniao,
        hema,
        count
    }

    /// <summary>
    /// Parsed from gameObject.name in InitTransform_ocean. manyu, zhangyu, boxfish and clownfish
    /// have no case there and take its default branch.
    /// </summary>
    public enum AnimalName_ocean
    {
        unknow = -1,
        haigui,
        haitun,
        shayu,
        wuzei,
        jingyu,
        haima,
        pangxie,
        shuimu,
        hailuo,
        longxia,
        xia,
        haixing,
        manyu,
        zhangyu,
        boxfish,
        clownfish,
        count
    }

    /// <summary>
    /// Parsed in InitTransform_sky. tanglang, mifeng, tiane and bianfu have no case there, so they
    /// log a warning and keep their previous position and rotation.
    /// </summary>
    public enum AnimalName_sky
    {
        unknow = -1,
        gezi,
        yingwu,
        maotouying,
        laoying,
        wuya,
        he,
        gongji,
        muji,
        qingting,
        hudie,
        piaochong,
        niao,
        tanglang,
        mifeng,
        tiane,
        bianfu,
        count
    }

    /// <summary>
    /// Used for the vehicles scene by InitTransform_city, which has a case for every real member.
    /// </summary>
    public enum AnimalName_vehicles
    {
        unknow = -1,
        zixingche,
        zhishengfeiji,
        gonggongqiche,
        fanchuan,
        motuoche,
        chuzuche,
        lajiche,
        kuaiting,
        jiaoche,
        jingche,
        jiuhuche,
        tuituji,
        feiji,
        xiaofangche,
        kache,
        diaoche,
        count
    }

    /// <summary>
    /// Loaded by SetSoundIntroduceDelay and played later by PlayIntroduceDelay. It is reassigned
    /// only for the cn, ja, it and de voice languages, and it becomes null when nothing loads at
    /// the path.
    /// </summary>
    private AudioClip audioClipIntroduce;
    /// <summary>
    /// audio4Lang is this object's own AudioSource for the per-language clip. audioIntroduce is the
    /// AudioSource on Main.Instance, which every model shares, so stopping it stops whatever
    /// introduction is playing there.
    /// </summary>
    private AudioSource audio4Lang, audioIntroduce;

    /// <summary>
    /// The InitTransform methods reset this child controller, and the gesture handlers rotate and
    /// scale it. OnDisable calls StopMove on it, so the child must exist.
    /// </summary>
    public MoveCtlBase MoveControlBase { get; private set; }
    public AnimCtlBase AnimCtlBase { get; private set; }
    /// <summary>
    /// Set only in Awake, so it keeps pointing at the original parent after the object is moved
    /// under another parent. This lets other code put the object back under its marker.
    /// </summary>
    public GameObject goMarker { get; private set; }
    public Transform transformParent { get; private set; }

    void Awake()
    {
        // Both controllers are searched in this object and its children. If either is missing, the
        // property stays null, and the later uses of MoveControlBase throw.
        MoveControlBase = GetComponentInChildren<MoveCtlBase>();
        AnimCtlBase = GetComponentInChildren<AnimCtlBase>();
        // Needs a parent transform, because transform.parent.gameObject throws when the object
        // sits at the root.
        goMarker = transform.parent.gameObject;
        transformParent = transform.parent;
        // After this deactivation, OnEnable (and with it the language clip) runs only once other
        // code activates the object.
        gameObject.SetActive(false);
        audio4Lang = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        // OnEnable runs on every activation, so each reappearance reloads and replays the language
        // clip.
        PlayAudio4Lang();
    }

    void OnDisable()
    {
        print("MyAnimal ------- OnDisable");
        // Hiding the model stops its movement and its own clip. An introduction on the shared
        // source keeps playing until StopIntroduce runs.
        MoveControlBase.StopMove();
        // audio4Lang is assigned only at the end of Awake, so this check keeps a call that arrives
        // earlier from throwing.
        if (audio4Lang != null)
        {
            audio4Lang.Stop();
        }
    }

    void Start()
    {
        // Start runs only on the first activation, so StopIntroduce repeats this lookup when it
        // runs first.
        audioIntroduce = Main.Instance.GetComponent<AudioSource>();
    }

    public void PlayAudio4Lang()
    {
        // The path is built in steps, and each later rule overrides the earlier one. For an object
        // named xiong, the default is audio/xiong_ followed by the language name. For ja, it
        // becomes voice_v1.2/, then the SceneType member name, then /xiong_ja.
        string lang = VoicePanel.Instance.CurrentVoiceLanguage.ToString();
        string path = "audio/" + gameObject.name + "_" + lang;
        if (VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.ja
            || VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.it
            || VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.de)
        {
            path = "voice_v1.2/" + Main.sceneType + "/" + gameObject.name + "_" + lang;
        }
        // Checked last, so the vehicles layout wins over the ja/it/de layout whatever the
        // language. {0} is used twice: kache with ja gives audio_vehicles/kache/Sounds/kache_ja.
        if (Main.sceneType == SceneType.vehicles)
        {
            path = string.Format("audio_vehicles/{0}/Sounds/{0}_{1}", gameObject.name, lang);
            print(path);
        }
        // A missing resource makes the as-cast yield null, so the source is left without a clip
        // instead of an exception being thrown here.
        audio4Lang.clip = Resources.Load(path) as AudioClip;
        audio4Lang.Play();
    }

    /// <summary>
    /// 停止介绍
    /// </summary>
    public void StopIntroduce()
    {
        if (audioIntroduce == null)
        {
            // audioIntroduce is filled here when this runs before Start has cached it.
            audioIntroduce = Main.Instance.GetComponent<AudioSource>();
        }
        audioIntroduce.Stop();
        // The string form of StopCoroutine only stops coroutines started by name. It pairs with
        // the named StartCoroutine call below, so both must keep the same name string.
        StopCoroutine("PlayIntroduceDelay");
    }

    /// <summary>
    /// 延时5S播放介绍音频
    /// </summary>
    public void SetSoundIntroduceDelay()
    {
        // Nothing happens unless GlobalVal.OpenAsdie is set, and the vehicles scene never gets an
        // introduction.
        if (!GlobalVal.OpenAsdie) return;

        if (Main.sceneType == SceneType.vehicles)
        {
            return;
        }

        // Cancels any pending or playing introduction first, so repeated calls restart the
        // 5-second wait instead of stacking several. It also guarantees that audioIntroduce is set
        // before PlayIntroduceDelay reads it.
        StopIntroduce();

        // Only cn, ja, it and de get an introduction. For any other language the method ends after
        // stopping and leaves audioClipIntroduce untouched. cn loads Aside/<name>_jieshao_cn, and
        // the other three load from the voice_v1.2/<scene>/ folder.
        if (VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.cn
            || VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.ja
            || VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.it
            || VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.de)
        {
            string lang = VoicePanel.Instance.CurrentVoiceLanguage.ToString();
            string path = "Aside/" + gameObject.name + "_jieshao_" + lang;
            //日文，意大利文，德文配对
            if ((VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.ja
                        || VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.it
                        || VoicePanel.Instance.CurrentVoiceLanguage == VoiceLanguage.de))
            {
                path = "voice_v1.2/" + Main.sceneType + "/" + gameObject.name + "_jieshao_" + lang;
            }
            audioClipIntroduce = Resources.Load(path) as AudioClip;
            // Unity does not start coroutines on an inactive object. An inactive model therefore
            // only loads the clip, and nothing plays until a later call made while it is active.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("PlayIntroduceDelay");
            }
        }
    }

    /// <summary>
    /// Waits 5 seconds, then plays only if the shared source is idle and a clip was found. This way
    /// it never cuts off audio that is already playing on Main's source.
    /// </summary>
    IEnumerator PlayIntroduceDelay()
    {
        yield return new WaitForSeconds(5);

        if (!audioIntroduce.isPlaying && audioClipIntroduce != null)
        {
            audioIntroduce.clip = audioClipIntroduce;
            audioIntroduce.Play();
        }
    }

    public void InitTransform(SceneType sceneType)
    {
        // Vehicles maps to InitTransform_city. Any other SceneType value leaves the transform
        // untouched.
        switch (sceneType)
        {
            case SceneType.land:
                InitTransform_land();
                break;

            case SceneType.sky:
                InitTransform_sky();
                break;

            case SceneType.ocean:
                InitTransform_ocean();
                break;

            case SceneType.vehicles:
                InitTransform_city();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Resets the MoveCtlBase child to identity, which undoes any gesture rotation and pinch
    /// scaling. It then scales this object to 0.3 on each axis and applies a per-name offset and
    /// yaw relative to the parent, with y at 0 in every case.
    /// </summary>
    void InitTransform_land()
    {
        var mc = MoveControlBase;
        mc.transform.localPosition = Vector3.zero;
        mc.transform.localRotation = Quaternion.identity;
        mc.transform.localScale = Vector3.one;
        float scale = 0.3f;
        Vector3 scaleVector = Vector3.one * scale;
        transform.localScale = scaleVector;
        // There is no try/catch here. A name that is not a member makes Enum.Parse throw, which
        // leaves the new scale set but the position and rotation as they were.
        AnimalName_land animalName = (AnimalName_land)Enum.Parse(typeof(AnimalName_land), gameObject.name);
        switch (animalName)
        {
            case AnimalName_land.xingxing:
                transform.localPosition = new Vector3(0, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_land.xiong:
                transform.localPosition = new Vector3(-0.06f, 0, 0.11f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));

                break;

            case AnimalName_land.shizi:
                transform.localPosition = new Vector3(-0.24f, 0, -0.2f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));

                break;

            case AnimalName_land.laohu:
                transform.localPosition = new Vector3(0.25f, 0, 0.09f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_land.beijixiong:
                transform.localPosition = new Vector3(0.2f, 0, 0.06f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_land.haishi:
                transform.localPosition = new Vector3(-0.26f, 0, -0.3f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_land.changjinglu:
                transform.localPosition = new Vector3(0.05f, 0, -0.1f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_land.houzi:
                transform.localPosition = new Vector3(0.05f, 0, 0.05f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_land.xiniu:
                transform.localPosition = new Vector3(0.24f, 0, 0.21f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_land.daxiang:
                transform.localPosition = new Vector3(0, 0, -0.2f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_land.haixiang:
                transform.localPosition = new Vector3(0.15f, 0, 0.09f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_land.qie:
                transform.localPosition = new Vector3(-0.22f, 0, -0.21f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                break;

            case AnimalName_land.kongque:
                transform.localPosition = new Vector3(0.19f, 0, 0.2f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_land.xiongmao:
                transform.localPosition = new Vector3(0, 0, -0.3f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                break;

            case AnimalName_land.tuoniao:
                transform.localPosition = new Vector3(-0.21f, 0, -0.18f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_land.hema:
                transform.localPosition = new Vector3(0.2f, 0, -0.18f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            default:
                // Reached only by names that parse to unknow, count or an unlisted numeric value.
                // It zeroes the position but keeps the current rotation.
                transform.localPosition = Vector3.zero;
                break;
        }
    }

    void InitTransform_sky()
    {
        // Uses the same child reset as the land routine, with a scale of 0.5. A failed parse is
        // printed and mapped to unknow, so the default branch only warns.
        print("InitTransform_sky");
        var mc = MoveControlBase;
        mc.transform.localPosition = Vector3.zero;
        mc.transform.localRotation = Quaternion.identity;
        mc.transform.localScale = Vector3.one;
        float scale = 0.5f;
        Vector3 scaleVector = Vector3.one * scale;
        transform.localScale = scaleVector;
        AnimalName_sky animalName;
        try
        {
            animalName = (AnimalName_sky)Enum.Parse(typeof(AnimalName_sky), gameObject.name);
        }
        catch (Exception e)
        {
            print(e);
            animalName = AnimalName_sky.unknow;
        }

        switch (animalName)
        {
            case AnimalName_sky.laoying:
                transform.localPosition = new Vector3(0, 0, -0.12f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_sky.gezi:
                transform.localPosition = new Vector3(0.08f, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 300, 0));
                break;

            case AnimalName_sky.niao:
                transform.localPosition = new Vector3(0, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 150, 0));
                break;

            case AnimalName_sky.maotouying:
                transform.localPosition = new Vector3(0.1f, 0, -0.12f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                break;

            case AnimalName_sky.wuya:
                transform.localPosition = new Vector3(-0.15f, 0, 0.1f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 75, 0));
                break;

            case AnimalName_sky.he:
                transform.localPosition = new Vector3(-0.04f, 0, 0);
                // A yaw of -90 degrees gives the same facing as 270.
                transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                break;

            case AnimalName_sky.gongji:
                transform.localPosition = new Vector3(-0.13f, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_sky.muji:
                transform.localPosition = new Vector3(-0.07f, 0, -0.18f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_sky.yingwu:
                transform.localPosition = new Vector3(0, 0, -0.1f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 150, 0));
                break;

            case AnimalName_sky.qingting:
                transform.localPosition = new Vector3(0, 0, 0.09f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 40, 0));
                break;

            case AnimalName_sky.hudie:
                transform.localPosition = new Vector3(0, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;
            case AnimalName_sky.piaochong:
                transform.localPosition = new Vector3(0.03f, 0, -0.05f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 237, 0));
                break;
            default:
                Debug.LogWarning("unknow aniaml name: " + animalName);
                break;
        }
    }

    void InitTransform_ocean()
    {
        // Uses the same child reset with a scale of 0.6. Parse failures and the uncased members
        // end in the warning branch, with position and rotation unchanged.
        var mc = MoveControlBase;
        mc.transform.localPosition = Vector3.zero;
        mc.transform.localRotation = Quaternion.identity;
        mc.transform.localScale = Vector3.one;
        float scale = 0.6f;
        Vector3 scaleVector = Vector3.one * scale;
        transform.localScale = scaleVector;
        AnimalName_ocean animalName;
        try
        {
            animalName = (AnimalName_ocean)Enum.Parse(typeof(AnimalName_ocean), gameObject.name);
        }
        catch (Exception e)
        {
            print(e);
            animalName = AnimalName_ocean.unknow;
        }

        switch (animalName)
        {
            case AnimalName_ocean.haigui:
                transform.localPosition = new Vector3(0.12f, 0, 0.06f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 60, 0));
                break;

            case AnimalName_ocean.shayu:
                transform.localPosition = new Vector3(-0.06f, 0, -0.17f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 85, 0));
                break;

            case AnimalName_ocean.haitun:
                transform.localPosition = new Vector3(0.12f, 0, 0.1f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 260, 0));
                break;

            case AnimalName_ocean.wuzei:
                transform.localPosition = new Vector3(-0.07f, 0, -0.12f);
                // Several ocean cases use a zero rotation, so these models keep the parent's
                // facing and get only a position offset.
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;

            case AnimalName_ocean.haima:
                transform.localPosition = new Vector3(-0.1f, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_ocean.shuimu:
                transform.localPosition = new Vector3(-0.15f, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;

            case AnimalName_ocean.jingyu:
                transform.localPosition = new Vector3(0, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_ocean.longxia:
                transform.localPosition = new Vector3(-0.09f, 0, 0.14f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;

            case AnimalName_ocean.hailuo:
                transform.localPosition = new Vector3(-0.03f, 0, -0.07f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 93, 0));
                break;

            case AnimalName_ocean.pangxie:
                transform.localPosition = new Vector3(0, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;

            case AnimalName_ocean.haixing:
                transform.localPosition = new Vector3(0, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;

            case AnimalName_ocean.xia:
                transform.localPosition = new Vector3(-0.12f, 0, 0);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;

            default:
                Debug.LogWarning("unknow aniaml name: " + animalName);
                break;
        }
    }

    void InitTransform_city()
    {
        var mc = MoveControlBase;
        mc.transform.localPosition = Vector3.zero;
        mc.transform.localRotation = Quaternion.identity;
        mc.transform.localScale = Vector3.one;
        float scale = 0.5f;
        // Both factors multiply: 1 × 0.01 × 0.5 gives 0.005 per axis. This object therefore ends
        // up at one sixtieth of the land scale of 0.3.
        Vector3 scaleVector = Vector3.one * 0.01f * scale;
        transform.localScale = scaleVector;
        AnimalName_vehicles animalName;
        try
        {
            animalName = (AnimalName_vehicles)Enum.Parse(typeof(AnimalName_vehicles), gameObject.name);
        }
        catch (Exception e)
        {
            // The exception is printed and the name is treated as unknow, so the switch falls to
            // the warning branch.
            print(e);
            animalName = AnimalName_vehicles.unknow;
        }
        switch (animalName)
        {
            case AnimalName_vehicles.xiaofangche:
                transform.localPosition = new Vector3(-0.06f, 0, -0.18f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_vehicles.jingche:
                transform.localPosition = new Vector3(-0.2f, 0, -0.16f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_vehicles.jiaoche:
                transform.localPosition = new Vector3(-0.15f, 0, -0.06f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_vehicles.chuzuche:
                transform.localPosition = new Vector3(-0.18f, 0, -0.26f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_vehicles.motuoche:
                transform.localPosition = new Vector3(-0.05f, 0, 0.26f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_vehicles.tuituji:
                transform.localPosition = new Vector3(-0.07f, 0, -0.2f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_vehicles.lajiche:
                transform.localPosition = new Vector3(0, 0, -0.12f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_vehicles.diaoche:
                transform.localPosition = new Vector3(-0.07f, 0, -0.27f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_vehicles.jiuhuche:
                transform.localPosition = new Vector3(0, 0, 0.08f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_vehicles.zixingche:
                transform.localPosition = new Vector3(0.13f, 0, 0.24f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_vehicles.feiji:
                transform.localPosition = new Vector3(0, 0, 0.3f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_vehicles.kuaiting:
                transform.localPosition = new Vector3(-0.09f, 0, -0.29f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 267, 0));
                break;

            case AnimalName_vehicles.zhishengfeiji:
                transform.localPosition = new Vector3(0, 0, 0.28f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;

            case AnimalName_vehicles.fanchuan:
                transform.localPosition = new Vector3(-0.23f, 0, -0.24f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_vehicles.gonggongqiche:
                transform.localPosition = new Vector3(-0.06f, 0, -0.12f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            case AnimalName_vehicles.kache:
                transform.localPosition = new Vector3(0, 0, -0.16f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;

            default:
                // Every real member has a case, so only a failed parse or the unknow or count
                // names reach this warning.
                Debug.LogWarning("unknow aniaml name: " + animalName);
                break;
        }
    }

}
