// The four worlds (Ar_land, Ar_sky, Ar_ocean, Ar_vehicles): one scene layout, the world's cards and clips.
using System;
using EasyAR;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each world builds the same layout through World; only the enum of card names and the two
        /// clip names differ, so sky and ocean share the hj clip while land and vehicles use walk
        /// and roar.
        /// </summary>
        static partial void RegisterWorlds()
        {
            Engine.RegisterScene("Ar_land", () => World(typeof(MyAnimal.AnimalName_land), "walk", "roar"));
            Engine.RegisterScene("Ar_sky", () => World(typeof(MyAnimal.AnimalName_sky), "fly", "hj"));
            Engine.RegisterScene("Ar_ocean", () => World(typeof(MyAnimal.AnimalName_ocean), "swim", "hj"));
            Engine.RegisterScene("Ar_vehicles", () => World(typeof(MyAnimal.AnimalName_vehicles), "walk", "roar"));
        }

        /// <summary>
        /// The enum names in names, less unknow and count, become the card image paths, the animal
        /// object names and the prefixes of their clip names; move and roar become the shared
        /// animator's clips and triggers.
        /// </summary>
        static void World(Type names, string move, string roar)
        {
            // car is true only for the vehicles world; it switches the card scale, the extra start
            // state, the movement components, the FMOD sound objects and the shorter voice list.
            bool car = names == typeof(MyAnimal.AnimalName_vehicles);
            // One card per member of the world's MyAnimal enum, in enum order.
            string[] cards = Array.FindAll(Enum.GetNames(names), n => n != "unknow" && n != "count");

            // One object carries the AudioSource, Main and ActivedMgr; Main gets its camera and
            // floor below, and ActivedMgr its UI root and dialog template further down.
            GameObject goMain = Kit.Go("Main");
            goMain.AddComponent<AudioSource>();
            Main main = goMain.AddComponent<Main>();
            ActivedMgr actived = goMain.AddComponent<ActivedMgr>();

            // The AR camera: camera device, the render camera, the FX camera (second child), the floor.
            Camera camAR = Kit.Add<Camera>("ARCamera");
            // Set 0.6 up and 0.6 back and pitched 45 degrees down, so the view axis passes through
            // the origin: a drop of 0.6 over 0.6 forward is exactly 45 degrees.
            camAR.transform.position = new Vector3(0, 0.6f, -0.6f);
            camAR.transform.rotation = Quaternion.Euler(45, 0, 0);
            camAR.gameObject.AddComponent<DeviceAbstractBehaviour>();
            Kit.Add<Camera>("Camera", camAR.transform);
            Kit.Add<Camera>("FXCamera", camAR.transform);
            // Parented to the AR camera, so the floor moves with it; it is 10 by 10 units and 0.01
            // thick, on the floor layer, with the ShadowPlane as its child.
            BoxCollider floor = Kit.Add<BoxCollider>("floor", camAR.transform);
            floor.gameObject.layer = LayerMask.NameToLayer("floor");
            floor.size = new Vector3(10, 0.01f, 10);
            GameObject shadow = Kit.Go("ShadowPlane", floor.transform);
            main.camAR = camAR;
            // The member is named by a string, so the compiler does not check it against Main; the
            // same holds for every Kit.Set call below.
            Kit.Set(main, "colliderPlaneFloor", floor);

            Light light = Kit.Add<Light>("Directional Light");
            light.gameObject.AddComponent<LightController>().mCam = camAR.gameObject;
            light.gameObject.AddComponent<LightShadowControl>().shadowPlane = shadow;

            MyOffcard offcard = Kit.Add<MyOffcard>("MyOffcard");
            // The off-card view has its own root moved to z 100 and its own camera, set 20 up and
            // 100 back in the root's local axes and left inactive.
            Transform offRoot = Kit.Go("OffcardRoot", offcard.transform).transform;
            offRoot.position = new Vector3(0, 0, 100);
            offcard.camOffCard = Kit.Add<Camera>("OffcardCamera", offRoot);
            offcard.camOffCard.transform.localPosition = new Vector3(0, 20, -100);
            offcard.camOffCard.gameObject.SetActive(false);
            ShadowFactory shadows = light.gameObject.AddComponent<ShadowFactory>();
            shadows.NomalShadPanel = shadow;
            // LightShadowControl and ShadowFactory share the floor's ShadowPlane, while the
            // off-card shadow plane lives under the off-card root.
            shadows.OutCardShadPanel = Kit.Go("OffcardShadow", offRoot);

            MyArInterface ar = Kit.Add<MyArInterface>("MyArInterface");
            ar.imageTrackerBehaviour = Kit.Add<ImageTrackerBehaviour>("ImageTracker", ar.transform);

            // One card per model; every model shares the world's animator controller. Vehicle cards are
            // 200 units wide, so a vehicle (0.005 on its card) moves at scale 1 in its own units.
            AnimatorController controller = new AnimatorController(move + "_" + roar);
            // Vehicles get an extra start state, added before the clips and naming idle as its
            // follow-on in the same way the roar clip does.
            if (car)
            {
                controller.AddState("start", 2, false, "idle");
            }
            // idle and the move clip loop; roar does not and names idle. Triggers are trigger plus
            // the clip name: for Ar_sky the controller is fly_hj with triggerstand, triggerfly and
            // triggerhj. This one controller object is shared by every model.
            controller.AddClip("idle", 2, true).AddClip(move, 1, true).AddClip(roar, 2, false, "idle")
                .AddTrigger("triggerstand", "idle").AddTrigger("trigger" + move, move).AddTrigger("trigger" + roar, roar);
            controller.AddBehaviour<MyAnimState>();
            foreach (string name in cards)
            {
                EasyImageTargetBehaviour card = Kit.Add<EasyImageTargetBehaviour>("card_" + name);
                // The card image is looked up as cards/<enum name>.jpg.
                card.Path = "cards/" + name + ".jpg";
                card.ImageTracker = ar.imageTrackerBehaviour;
                card.transform.localScale = Vector3.one * (car ? 200 : 1);
                // The animal object keeps the bare enum name: AnimatorCtl_vehicles passes that
                // name to Sound_vehicles.GetAudioClip and plays the result on this object's
                // AudioSource, which it finds through the MyAnimal added here.
                GameObject animal = Kit.Go(name, card.transform);
                animal.AddComponent<AudioSource>();
                animal.AddComponent<MyAnimal>();
                // model is the animal's first child, which is where MoveCtlBase and
                // AnimatorCtl_vehicles expect to sit.
                GameObject model = Kit.Go("model", animal.transform);
                model.layer = LayerMask.NameToLayer("animal");
                model.AddComponent<BoxCollider>();
                model.AddComponent<Animator>().runtimeAnimatorController = controller;
                model.AddComponent<AnimationCtl>();
                // The model's own source holds its roar clip, named like <name>_roar, and is
                // separate from the animal's source above.
                model.AddComponent<AudioSource>().clip = Kit.Clip(name + "_" + roar, 2);
                // Vehicles move with MoveCtl_vehicles and carry the start-voice helper; the other
                // worlds use MoveCtlBase, whose speed comes from Main.sceneType (0.3 sky, 0.15
                // ocean, 0.2 otherwise).
                if (car)
                {
                    model.AddComponent<MoveCtl_vehicles>();
                    model.AddComponent<AnimatorCtl_vehicles>();
                }
                else
                {
                    model.AddComponent<MoveCtlBase>();
                }
            }

            MyParticleMgr particles = Kit.Add<MyParticleMgr>("MyParticleMgr");
            Kit.Set(particles, "particleHitCircle", Kit.Add<ParticleSystem>("HitCircle", particles.transform).transform);
            Kit.Set(particles, "ptcSpawnRoot", Kit.Add<SpawnParticleRoot>("SpawnRoot", particles.transform).transform);
            // Both spawn effects are built by Effect with their emitters off, and colorSpawnFx
            // below supplies three colours.
            Kit.Set(particles, "effectobj0", Effect("SpawnBeam", particles.transform));
            Kit.Set(particles, "effectobj1", Effect("SpawnSparks", particles.transform));
            Kit.Set(particles, "colorSpawnFx", new[] { new Color(1, 0.8f, 0), new Color(0, 0.8f, 1), new Color(1, 0.3f, 0.8f) });

            GameObject gestures = Kit.Go("MyFingerGestureCtr");
            gestures.AddComponent<TapRecognizer>();
            gestures.AddComponent<DragRecognizer>();
            gestures.AddComponent<PinchRecognizer>();
            gestures.AddComponent<MyFingerGestureCtr>();

            if (car)
            {
                Sound_vehicles sound = Kit.Add<Sound_vehicles>("Sound_vehicles");
                // One FMOD emitter per kind, named and filled by that kind: Airscrew gives object
                // emitterAirscrew, field emitterAirscrew and event event:/vehicle/airscrew_loop.
                foreach (string kind in new[] { "Car", "Sea", "Wind", "Airscrew" })
                {
                    StudioEventEmitter emitter = Kit.Add<StudioEventEmitter>("emitter" + kind, sound.transform);
                    emitter.Event = "event:/vehicle/" + kind.ToLower() + "_loop";
                    Kit.Set(sound, "emitter" + kind, emitter);
                }
                // Both arrays follow the order of cards, so index i holds the <name>_sound and
                // <name>_start clips for cards[i].
                Kit.Set(sound, "vehicleSounds", Array.ConvertAll(cards, n => Kit.Clip(n + "_sound", 3)));
                Kit.Set(sound, "startSounds", Array.ConvertAll(cards, n => Kit.Clip(n + "_start", 2)));
            }
            Kit.Add<ScreenshotManager>("ScreenshotManager");

            // The UI: camera, event system, canvas with AR_UI, the voice panel, VideoControll and BoxPanel.
            Camera camUI = Kit.Add<Camera>("UICamera");
            // Only the UI layer is rendered; with Unity's built-in UI layer 5 the mask is 1 << 5 =
            // 32.
            camUI.cullingMask = 1 << LayerMask.NameToLayer("UI");
            Kit.Add<EventSystem>("EventSystem");
            // The GraphicRaycaster lets the EventSystem above send clicks to the canvas's buttons;
            // the canvas also becomes ActivedMgr's uiroot.
            Transform canvas = Kit.Ui("Canvas").AddComponent<GraphicRaycaster>().transform;
            actived.uiroot = canvas.gameObject;
            actived.dialog_prefab = DialogTemplate();

            AR_UI arUI = Kit.Ui("AR_UI", canvas).AddComponent<AR_UI>();
            Button back = Kit.Button("BtnBack", arUI.transform, arUI.BtnBack);
            Button offBtn = Kit.Button("BtnOffcard", arUI.transform, arUI.BtnOffcard);
            Button animBtn = Kit.Button("BtnAnimation", arUI.transform, arUI.BtnAnimation);
            Kit.Set(arUI, "btnBack", back);
            Kit.Set(arUI, "btnOffcard", offBtn);
            Kit.Set(arUI, "btnAnimation", animBtn);
            Kit.Set(arUI, "camUI", camUI);
            // The assignment both gives the offcard button its off sprite and passes that same
            // sprite in, so the button starts in its off look.
            Kit.Set(arUI, "sprOffcardFalse", offBtn.GetComponent<Image>().sprite = Kit.Sprite("offcard_off"));
            Kit.Set(arUI, "sprOffcardTrue", Kit.Sprite("offcard_on"));

            VoicePanel voice = Kit.Ui("VoicePanel", canvas).AddComponent<VoicePanel>();
            voice.transform.localPosition = new Vector3(-800, -900, 0);
            Button voiceBtn = Kit.Button("BtnVoice", voice.transform, voice.BtnShowVoice);
            Kit.Set(voice, "btnShowVoice", voiceBtn);
            // Enum.GetNames lists names in value order, so sprite i belongs to VoiceLanguage value
            // i: eleven sprites, from cn at 0 to zh_TW at 10.
            Kit.Set(voice, "sprCountry", Kit.Sprites(Enum.GetNames(typeof(VoiceLanguage))));
            // Vehicles only speak zh, en and ko; the buttons pass VoiceLanguage values.
            VoiceLanguage[] langs = car ? new[] { VoiceLanguage.zh, VoiceLanguage.en, VoiceLanguage.ko }
                : Array.FindAll((VoiceLanguage[])Enum.GetValues(typeof(VoiceLanguage)), l => l != VoiceLanguage.zh_TW);
            // Other worlds get ten buttons, every language but zh_TW; vehicles get three, which
            // pass 1, 2 and 4. Each lambda keeps its own index, so voice_ko passes 4.
            foreach (VoiceLanguage lang in langs)
            {
                int index = (int)lang;
                Kit.Button("voice_" + lang, voice.transform, () => voice.BtnVoiceSelect(index));
            }

            VideoControll video = Kit.Ui("VideoControll", canvas).AddComponent<VideoControll>();
            Transform vt = video.transform;
            video.ui = video.gameObject.AddComponent<CanvasGroup>();
            video.tran_contorll = Kit.Ui("SidePanel", vt).transform;
            video.btn_controll = Kit.Button("BtnSide", video.tran_contorll);
            video.UIButtonControll = Kit.Button("BtnTool", video.tran_contorll);
            // The tool button starts with the off sprite, the same object kept as
            // UIControllSprOFF.
            video.UIButtonControll.GetComponent<Image>().sprite = video.UIControllSprOFF = Kit.Sprite("tool_off");
            video.UIControllSprON = Kit.Sprite("tool_on");
            video.btnSwitchCam = Tool("BtnSwitchCam", video.tran_contorll, video.BtnSwitchCam);
            video.btn_saveImag = Tool("BtnScreenshot", video.tran_contorll);
            video.btn_start = Tool("BtnRecord", video.tran_contorll);
            video.btn_Reset = Tool("BtnReset", video.tran_contorll);
            // The four tool buttons' RectTransforms are kept in this order: switch camera,
            // screenshot, record, reset. btn_Update then gets the four other UI buttons.
            video.ImgList = Array.ConvertAll(new[] { video.btnSwitchCam, video.btn_saveImag, video.btn_start, video.btn_Reset }, b => b.GetComponent<RectTransform>());
            video.btn_Update = new[] { back, offBtn, animBtn, voiceBtn };
            video.btnControllObj = Kit.Ui("ConfirmPanel", vt);
            video.btn_share = Kit.Button("BtnSave", video.btnControllObj.transform);
            video.txtShare = Kit.Text("SaveText", video.btn_share.transform);
            video.btn_cancel = Kit.Button("BtnCancel", video.btnControllObj.transform);
            video.txtCancel = Kit.Text("CancelText", video.btn_cancel.transform);
            // The save and cancel panel starts hidden; the tip is hidden by zero scale instead,
            // and the countdown and progress bar start inactive.
            video.btnControllObj.SetActive(false);
            video.shortTip = Kit.Image("ShortTip", vt);
            video.shortTip.transform.localScale = Vector3.zero;
            Kit.Text("TipText", video.shortTip.transform);
            video.cdimage = Kit.Image("Countdown", vt);
            video.cdimage.gameObject.SetActive(false);
            video.cdsprite = Kit.Sprites("countdown1", "countdown2", "countdown3");
            video.sroll = Kit.Ui("Progress", vt).AddComponent<Scrollbar>();
            video.sroll.gameObject.SetActive(false);
            video.mask = Kit.Image("Mask", vt);
            video.mask.enabled = false;
            // The mask sits on the UI layer that UICamera draws, and its image and its 1920 by
            // 1080 collider both start disabled.
            video.mask.gameObject.layer = LayerMask.NameToLayer("UI");
            BoxCollider maskCollider = video.mask.gameObject.AddComponent<BoxCollider>();
            maskCollider.size = new Vector3(1920, 1080, 1);
            maskCollider.enabled = false;

            BoxPanel box = Kit.Ui("BoxPanel", canvas).AddComponent<BoxPanel>();
            Kit.Set(box, "ui", box.gameObject.AddComponent<CanvasGroup>());
            Button boxBtn = Kit.Button("BtnBox", box.transform, box.BtnBox);
            Kit.Set(box, "btnBox", boxBtn);
            // As with the offcard button, box_normal is shown on the button and the same sprite is
            // stored as sprBoxNormal.
            Kit.Set(box, "sprBoxNormal", boxBtn.GetComponent<Image>().sprite = Kit.Sprite("box_normal"));
            Kit.Set(box, "sprBoxOpen", Kit.Sprite("box_open"));
            Kit.Set(box, "btnSwitchCam", Tool("BoxSwitchCam", box.transform, box.BtnSwitchCam));
            Kit.Set(box, "btnScreenshot", Tool("BoxScreenshot", box.transform, box.BtnScreenshot));
            Kit.Set(box, "btnRecordVideo", Tool("BoxRecord", box.transform, box.BtnRecordVideo));
            Kit.Set(box, "btnRefound", Tool("BoxRefound", box.transform, box.BtnRefound));
        }

        // A spawn effect as the prefab holds it: coloured by its animator, emitting once a copy is enabled.
        static GameObject Effect(string name, Transform parent)
        {
            GameObject go = Kit.Go(name, parent);
            go.AddComponent<ParticleAnimator>();
            go.AddComponent<ParticleEmitter>().enabled = false;
            return go;
        }

        // A tool box button, folded away (y -300, scale 0) until the box opens.
        static Button Tool(string name, Transform parent, UnityAction onClick = null)
        {
            Button b = Kit.Button(name, parent, onClick);
            b.transform.localPosition = new Vector3(0, -300, 0);
            b.transform.localScale = Vector3.zero;
            return b;
        }

        // The activation dialog prefab, kept out of sight under an inactive holder.
        static GameObject DialogTemplate()
        {
            GameObject holder = Kit.Go("Prefabs");
            // Because the holder is inactive, the dialog under it stays inactive in the hierarchy
            // while it remains there; ActivedMgr keeps the returned dialog object as
            // dialog_prefab.
            holder.SetActive(false);
            Dialog dialog = Kit.Ui("ActivateDialog", holder.transform).AddComponent<Dialog>();
            Transform d = dialog.transform;
            dialog.txt_title = Kit.Text("DialogTitle", d);
            dialog.btn_ok = Kit.Button("DialogOK", d);
            dialog.txt_ok = Kit.Text("DialogOKText", dialog.btn_ok.transform);
            dialog.btn_cancel = Kit.Button("DialogCancel", d);
            dialog.txt_cancel = Kit.Text("DialogCancelText", dialog.btn_cancel.transform);
            dialog.btn_URL = Kit.Button("DialogURL", d);
            return dialog.gameObject;
        }
    }
}
