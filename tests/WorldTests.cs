/*
 * Runs each AR world (land, sky, ocean, vehicles) through the example host's player commands:
 * found and lost cards, floor and model taps, drags, pinches, clicks and waits. Play activates the
 * world with ActivateUtils before loading its scene, then runs the commands. Assertions read named
 * objects, Animator states, Main.Instance.CurrentAnimal and the Log of played sounds. The
 * constructor turns GlobalVal.OpenAsdie on, and the narration test shows that turning it off stops
 * narration.
 */
using System;
using System.Globalization;
using EasyAR;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ArCards.Tests
{
    // The worlds as the example builds them, driven by the player's commands.
    public class WorldTests : HostTest
    {
        public WorldTests()
        {
            GlobalVal.OpenAsdie = true;
        }

        // The test activates the world itself, loads it and runs the commands.
        void Play(SceneType world, params string[] commands)
        {
            // ActivateScene runs before the scene loads, and the scene name comes from
            // Main.SceneTypeToName.
            ActivateUtils.ActivateScene(world);
            Run("scene " + Main.SceneTypeToName(world));
            Run(commands);
        }

        static GameObject Get(string name)
        {
            return Example.Host.Get(name);
        }

        static string State(string model)
        {
            // Reads the Animator state of the model child, for example walk or idle after a floor
            // tap.
            return Get(model + "/model").GetComponent<Animator>().currentStateName;
        }

        // Found cards reveal their models 2 s apart, at most 5, saying their name, with effect and buttons.
        [Fact]
        public void FoundCardsRevealModelsTwoSecondsApartAtMostFive()
        {
            string[] cards = { "xingxing", "xiong", "shizi", "laohu", "beijixiong", "haishi" };
            // Six cards are found at once. The first model shows straight away with its en name
            // and both buttons on; the second is hidden at 1.7 s and shown by 1.9 s, about 2 s
            // later.
            Play(SceneType.land, Array.ConvertAll(cards, c => "found " + c));
            Assert.True(Get("xingxing").activeSelf);
            Assert.Contains("play xingxing_en", Log);
            Assert.True(Get("BtnAnimation").GetComponent<Button>().interactable);
            Assert.True(Get("BtnRecord").GetComponent<Button>().interactable);
            Run("wait 1.7");
            Assert.False(Get("xiong").activeSelf);
            Run("wait 0.2");
            Assert.True(Get("xiong").activeSelf);
            Assert.Equal("xiong", Main.Instance.CurrentAnimal.name);

            // Ten more seconds reveal the rest but stop at five, so haishi, the sixth, stays
            // hidden.
            Run("wait 10");
            Assert.Equal(5, Array.FindAll(cards, c => Get(c).activeSelf).Length);
            Assert.False(Get("haishi").activeSelf);
            // Colours cycle over the three spawn colours: the fifth reveal takes the second.
            Assert.Equal(new Color(0, 0.8f, 1, 0.6f), Get("SpawnBeam(Clone)").GetComponent<ParticleAnimator>().colorAnimation[0]);
        }

        // A lost card hides its models, the oldest left becomes current, with none the buttons go off.
        [Fact]
        public void LostCardHidesModelsAndOldestLeftBecomesCurrent()
        {
            // Three cards are revealed 2 s apart, all by 4.1 s, and the last revealed, shizi, is
            // current.
            Play(SceneType.land, "found xiong", "found laohu", "found shizi", "wait 4.1");
            Assert.Equal("shizi", Main.Instance.CurrentAnimal.name);

            // Losing shizi makes xiong, the first found, current; losing xiong then leaves laohu.
            Run("lost shizi");
            Assert.False(Get("shizi").activeSelf);
            Assert.Equal("xiong", Main.Instance.CurrentAnimal.name);
            Run("lost xiong");
            Assert.Equal("laohu", Main.Instance.CurrentAnimal.name);
            Assert.True(Get("BtnAnimation").GetComponent<Button>().interactable);
            // With no model left, CurrentAnimal is null and the animation button turns off.
            Run("lost laohu");
            Assert.Null(Main.Instance.CurrentAnimal);
            Assert.False(Get("BtnAnimation").GetComponent<Button>().interactable);
        }

        // Each world places and scales its models by name.
        [Theory]
        [InlineData(SceneType.land, "xiong", -0.06f, 0.11f, 270f, 0.3f)]
        [InlineData(SceneType.sky, "gezi", 0.08f, 0f, 300f, 0.5f)]
        [InlineData(SceneType.ocean, "haigui", 0.12f, 0.06f, 60f, 0.6f)]
        [InlineData(SceneType.vehicles, "zixingche", 0.13f, 0.24f, 270f, 0.005f)]
        public void PlacementFollowsWorldAndName(SceneType world, string name, float x, float z, float yaw, float scale)
        {
            Play(world, "found " + name, "wait 0.1");
            Transform t = Get(name).transform;
            Assert.Equal(new Vector3(x, 0, z), t.localPosition);
            // Yaw is compared to 1 decimal and scale to 4, since float rotation and scale do not
            // come out exact.
            Assert.Equal(yaw, t.localEulerAngles.y, 1);
            Assert.Equal(scale, t.localScale.x, 4);
        }

        // A name outside the enum keeps its place (sky, vehicles) or throws (land).
        [Fact]
        public void NameOutsideTheEnumKeepsPlaceOrThrowsOnLand()
        {
            // dodo is not a name in the enum: sky leaves the position as set, vehicles logs a
            // warning and leaves it, and land throws ArgumentException.
            Play(SceneType.sky);
            MyAnimal animal = Get("gezi").GetComponent<MyAnimal>();
            animal.name = "dodo";
            animal.transform.localPosition = new Vector3(1, 0, 1);

            animal.InitTransform(SceneType.sky);
            Assert.Equal(new Vector3(1, 0, 1), animal.transform.localPosition);
            animal.InitTransform(SceneType.vehicles);
            Assert.Contains("Warning: unknow aniaml name: unknow", Log);
            Assert.Equal(new Vector3(1, 0, 1), animal.transform.localPosition);
            Assert.Throws<ArgumentException>(() => animal.InitTransform(SceneType.land));
        }

        // A floor tap walks the current model there, idle on arrival, hit circle 1.5 s; no model, nothing.
        [Fact]
        public void FloorTapWalksCurrentModelThere()
        {
            // The first floor tap comes before any card, so it moves nothing. Once xiong is found,
            // a tap at (0.14, 0, 0.11) starts a walk and shows the hit circle.
            Play(SceneType.land, "tap floor 0.1 0 0.1", "found xiong", "wait 0.5", "tap floor 0.14 0 0.11", "wait 0.5");
            Transform model = Get("xiong/model").transform;
            Assert.Equal("walk", State("xiong"));
            Assert.True(Get("HitCircle").activeSelf);
            // Half a second in, x is still between 0 and 0.08, short of 0.14.
            Assert.InRange(model.position.x, 0, 0.08f);

            // By 1.1 s after the tap the model has arrived and is idle.
            Run("wait 0.6");
            Assert.Equal(0.14f, model.position.x, 3);
            Assert.Equal(0.11f, model.position.z, 3);
            Assert.Equal("idle", State("xiong"));
            // The hit circle shows for 1.5 s: at 1.6 s after the tap it is gone.
            Run("wait 0.5");
            Assert.False(Get("HitCircle").activeSelf);
        }

        // The move clip is fly, swim, walk, then climb; with none the model stays.
        [Fact]
        public void MoveClipPriorityAndNoMoveWithoutOne()
        {
            Play(SceneType.land, "found xiong", "wait 0.1");
            GameObject model = Get("xiong/model");
            // The state after a tap is the first of fly, swim, walk and climb that the controller
            // has, so "climb walk swim" gives swim. roar alone gives idle and no movement.
            string[] clips = { "walk climb swim fly", "climb walk swim", "climb walk", "climb", "roar" };
            string[] expected = { "fly", "swim", "walk", "climb", "idle" };
            for (int i = 0; i < clips.Length; i++)
            {
                // Each pass builds a controller with an idle clip plus the listed clips, each with
                // a trigger named "trigger" plus the clip name.
                AnimatorController c = new AnimatorController().AddClip("idle", 1, true);
                foreach (string clip in clips[i].Split(' '))
                {
                    c.AddClip(clip, 1, true).AddTrigger("trigger" + clip, clip);
                }
                model.GetComponent<Animator>().runtimeAnimatorController = c;
                Vector3 before = model.transform.position;
                Run("tap floor 0.2 0 -0.1", "wait 0.1");
                Assert.Equal(expected[i], State("xiong"));
                // The position changes for the first four rows only.
                Assert.Equal(i < 4, model.transform.position != before);
            }
            Assert.False(model.GetComponent<MoveCtlBase>().IsMoving);
        }

        // A vehicle drives a straight run-up to a point inside its turning circles, else turns on an arc.
        [Fact]
        public void VehicleInsideTurningCircleDrivesRunUpFirstElseTurnsOnArc()
        {
            // The point (20, 0, 20) lies inside the vehicle's turning circles, so it logs that it
            // will not reach it and drives straight first: after 1 s local x is still 0 and z is
            // between 90 and 110.
            Play(SceneType.vehicles, "found zixingche", "wait 0.1", "tap floor 20 0 20", "wait 1");
            Transform model = Get("zixingche/model").transform;
            Assert.Contains("will not reach", Log);
            Assert.Equal(0, model.localPosition.x, 3);
            Assert.InRange(model.localPosition.z, 90, 110);
            // 30 s later it has stopped at local (-28, 6) in x and z and is idle.
            Run("wait 30");
            Assert.Equal(-28, model.localPosition.x, 2);
            Assert.Equal(6, model.localPosition.z, 2);
            Assert.Equal("idle", State("zixingche"));

            // A point far to the right lies outside both circles: the vehicle turns right at 20°/s.
            int runUps = Log.Split("will not reach").Length;
            float yaw = model.localEulerAngles.y;
            // TransformPoint of local (1000, 0, 0) gives a world point far to the model's right.
            Vector3 p = model.TransformPoint(new Vector3(1000, 0, 0));
            // InvariantCulture keeps a dot as the decimal separator in the command text, whatever
            // the current culture.
            Run(string.Format(CultureInfo.InvariantCulture, "tap floor {0} {1} {2}", p.x, p.y, p.z), "wait 1");
            Assert.Equal(runUps, Log.Split("will not reach").Length);
            // After 1 s the yaw has grown by 20 to 21 degrees, the 20°/s turn.
            Assert.InRange(model.localEulerAngles.y - yaw, 20, 21);
        }

        // A tapped model becomes current, the previous narration is dropped, and it roars.
        [Fact]
        public void TappedModelBecomesCurrentAndRoars()
        {
            // voice_cn chooses cn narration. laohu, found second, is current at 2.1 s.
            Play(SceneType.land, "click voice_cn", "found xiong", "found laohu", "wait 2.1");
            Assert.Equal("laohu", Main.Instance.CurrentAnimal.name);

            // Tapping xiong's model makes it current and plays its roar, and laohu's narration
            // does not play in the next 5 s.
            Run("tap xiong/model 0 0 0");
            Assert.Equal("xiong", Main.Instance.CurrentAnimal.name);
            Assert.Equal("roar", State("xiong"));
            Assert.Contains("play xiong_roar", Log);
            Run("wait 5");
            Assert.DoesNotContain("play laohu_jieshao_cn", Log);
        }

        // Drag turns the model (not while moving), pinch scales it within 0.5..1.5 and its speed follows.
        [Fact]
        public void DragTurnsAndPinchScalesCurrentModel()
        {
            // A drag of 20 turns the model to yaw 350, that is -10 degrees.
            Play(SceneType.land, "found xiong", "wait 0.1", "drag 20");
            Transform model = Get("xiong/model").transform;
            MoveCtlBase move = model.GetComponent<MoveCtlBase>();
            Assert.Equal(350, model.localEulerAngles.y, 1);

            // Move speed is 0.2 times the scale: pinch 100 gives 1.2 and 0.24, and the lower bound
            // gives 0.5 and 0.1. Larger pinches stop at 1.5 and 0.5.
            Run("pinch 100");
            Assert.Equal(1.2f, model.localScale.x, 3);
            Assert.Equal(0.24f, move.currentMoveSpeed, 3);
            Run("pinch 1000");
            Assert.Equal(1.5f, model.localScale.x, 3);
            Run("pinch -2000");
            Assert.Equal(0.5f, model.localScale.x, 3);
            Assert.Equal(0.1f, move.currentMoveSpeed, 3);

            // The tap starts a walk, and a drag while the model moves leaves its yaw unchanged.
            Run("tap floor 0.14 0 0.11");
            float yaw = model.localEulerAngles.y;
            Run("drag 20");
            Assert.Equal(yaw, model.localEulerAngles.y, 1);
        }

        // The animation button steps through the triggers past triggerstand; triggerroar sounds.
        [Fact]
        public void AnimationButtonStepsTriggersSkippingStand()
        {
            Play(SceneType.land, "found xiong", "wait 0.1");
            string states = "";
            for (int i = 0; i < 3; i++)
            {
                // Three clicks give walk, roar, walk, so here the cycle of triggers past
                // triggerstand wraps after two, and roar plays its sound.
                Run("click BtnAnimation");
                states += State("xiong") + " ";
            }
            Assert.Equal("walk roar walk ", states);
            Assert.Contains("play xiong_roar", Log);
        }

        // Off-card mode shows only the first found model before its camera; pressing again restores.
        [Fact]
        public void OffcardShowsOnlyFirstFoundModelBeforeItsCamera()
        {
            // Off-card mode is turned on before any card is found. The AR camera drops the animal
            // and floor layers, the off-card camera takes over, and laoying, found first, moves
            // under OffcardRoot at scale 75 while gezi stays hidden.
            Play(SceneType.sky, "click BtnOffcard", "found laoying", "found gezi", "wait 0.1");
            int layers = LayerMask.GetMask("animal", "floor");
            Assert.Equal(0, Main.Instance.camAR.cullingMask & layers);
            Assert.True(Get("OffcardCamera").activeSelf);
            Assert.False(Get("ARCamera/FXCamera").activeSelf);
            Assert.Equal("offcard_on", Get("BtnOffcard").GetComponent<Image>().sprite.name);
            Transform laoying = Get("laoying").transform;
            Assert.Equal("OffcardRoot", laoying.parent.name);
            Assert.Equal(75, laoying.localScale.x, 3);
            Assert.False(Get("gezi").activeSelf);

            // Pressing again gives the layers back and swaps the cameras back. laoying returns
            // under card_laoying, inactive.
            Run("click BtnOffcard");
            Assert.Equal(layers, Main.Instance.camAR.cullingMask & layers);
            Assert.False(Get("OffcardCamera").activeSelf);
            Assert.True(Get("ARCamera/FXCamera").activeSelf);
            Assert.Equal("offcard_off", Get("BtnOffcard").GetComponent<Image>().sprite.name);
            Assert.Equal("card_laoying", laoying.parent.name);
            Assert.False(laoying.gameObject.activeSelf);
        }

        // Reset restarts tracking and forgets the models, an off-card one goes back; switch camera forgets.
        [Fact]
        public void ResetRestartsTrackingAndForgetsModels()
        {
            // Reset forgets both models and restarts tracking. Right after it, HostFound for xiong
            // reads 0; one frame later it reads 1, and 2 s on the model shows again.
            Play(SceneType.land, "found xiong", "found laohu", "wait 2.1", "click BtnReset");
            Assert.Null(Main.Instance.CurrentAnimal);
            Assert.False(Get("xiong").activeSelf);
            Assert.False(Get("laohu").activeSelf);
            Assert.Equal(0, ImageTargetBaseBehaviour.HostFound("xiong"));
            Engine.Frame();
            Assert.Equal(1, ImageTargetBaseBehaviour.HostFound("xiong"));
            Run("wait 2");
            Assert.True(Get("xiong").activeSelf);

            // Switching camera also clears the current model and hides xiong.
            Run("click BtnSwitchCam");
            Assert.Null(Main.Instance.CurrentAnimal);
            Assert.False(Get("xiong").activeSelf);

            // A model moved under the off-card root goes back under card_xiong on reset.
            Run("click BtnOffcard", "lost xiong", "found xiong", "click BtnReset");
            Assert.Equal("card_xiong", Get("xiong").transform.parent.name);
        }

        // The voice panel slides 585 and back, a language replays the name, a scene tap closes it.
        [Fact]
        public void VoicePanelSlidesAndChoosesLanguage()
        {
            // The panel rests at y -900, and opening it moves it up 585 to -315 within 0.6 s.
            Play(SceneType.land, "found xiong", "click BtnVoice", "wait 0.6");
            Transform panel = Get("VoicePanel").transform;
            Assert.Equal(-900 + 585, panel.localPosition.y, 1);

            // Choosing ja closes the panel and replays the name as xiong_ja.
            Run("click voice_ja", "wait 0.6");
            Assert.Equal(-900, panel.localPosition.y, 1);
            Assert.Contains("play xiong_ja", Log);
            // A floor tap while the panel is open closes it.
            Run("click BtnVoice", "wait 0.6", "tap floor 0 0 0", "wait 0.6");
            Assert.Equal(-900, panel.localPosition.y, 1);
            // 5.7 s after xiong was found, the narration clip is xiong_jieshao_ja, the language
            // chosen last.
            Run("wait 3.3");
            Assert.Equal("xiong_jieshao_ja", Get("Main").GetComponent<AudioSource>().clip.name);
        }

        // Vehicles fall back to en from other languages and slide their panel 330.
        [Fact]
        public void VehiclesVoiceFallsBackToEnglish()
        {
            // With es current, the vehicles world uses en and slides its panel only 330. Loading
            // land afterwards brings back es as the voice language.
            I2.Loc.LocalizationManager.CurrentLanguage = "es";
            Play(SceneType.vehicles, "found kache", "click BtnVoice", "wait 0.6");
            Assert.Equal(VoiceLanguage.en, VoicePanel.Instance.CurrentVoiceLanguage);
            Assert.Contains("play kache_en", Log);
            Assert.Equal(-900 + 330, Get("VoicePanel").transform.localPosition.y, 1);

            Run("scene Ar_land");
            Assert.Equal(VoiceLanguage.es, VoicePanel.Instance.CurrentVoiceLanguage);
        }

        // Narration plays 5 s after a model becomes current; none when off, none in vehicles.
        [Fact]
        public void NarrationPlaysFiveSecondsAfterModelBecomesCurrent()
        {
            // Narration starts between 4.9 and 5.1 s after xiong becomes current.
            Play(SceneType.land, "click voice_cn", "found xiong", "wait 4.9");
            AudioSource narration = Get("Main").GetComponent<AudioSource>();
            Assert.False(narration.isPlaying);
            Run("wait 0.2");
            Assert.True(narration.isPlaying);
            Assert.Equal("xiong_jieshao_cn", narration.clip.name);

            // With OpenAsdie off, laohu gets no narration 5.2 s later. The flag is turned back on
            // before the next world.
            GlobalVal.OpenAsdie = false;
            Run("found laohu", "wait 5.2");
            Assert.False(narration.isPlaying);
            GlobalVal.OpenAsdie = true;

            // In vehicles nothing plays even with cn chosen.
            Play(SceneType.vehicles);
            VoicePanel.Instance.BtnVoiceSelect((int)VoiceLanguage.cn);
            Run("found kache", "wait 5.2");
            Assert.False(Get("Main").GetComponent<AudioSource>().isPlaying);
        }

        // The engine loop follows the current vehicle and off-card; "start" plays the start voice.
        [Fact]
        public void VehicleEngineLoopFollowsCurrentVehicleAndStartVoicePlays()
        {
            // Finding fanchuan starts the sea emitter, the start animation, its en voice clip and
            // the start sound.
            Play(SceneType.vehicles, "found fanchuan", "wait 0.1");
            StudioEventEmitter[] emitters = Get("Sound_vehicles").GetComponentsInChildren<StudioEventEmitter>();
            StudioEventEmitter sea = Get("emitterSea").GetComponent<StudioEventEmitter>();
            Assert.True(sea.IsPlaying());
            Assert.Equal("start", State("fanchuan"));
            AudioSource voice = Get("fanchuan").GetComponent<AudioSource>();
            Assert.Equal("fanchuan_en", voice.clip.name);
            Assert.True(voice.isPlaying);
            Assert.Contains("play fanchuan_start", Log);

            // Once zixingche becomes current, none of the Sound_vehicles emitters is playing.
            Run("found zixingche", "wait 2");
            Assert.True(Array.TrueForAll(emitters, e => !e.IsPlaying()));
            // Tapping fanchuan makes it current again and the sea restarts; off-card mode stops
            // it.
            Run("tap fanchuan/model 0 0 0");
            Assert.True(sea.IsPlaying());
            Run("click BtnOffcard");
            Assert.False(sea.IsPlaying());
        }

        // The side panel slides 100 left and back; the tool boxes stack and fold their buttons; the box's screenshot shows the confirm panel.
        [Fact]
        public void SidePanelSlidesAndToolBoxesStackTheirButtons()
        {
            // The side panel slides to -100 within 0.4 s and back to 0 on the second click.
            Play(SceneType.ocean, "click BtnSide", "wait 0.4");
            Assert.Equal(-100, Get("SidePanel").transform.localPosition.x, 1);
            Run("click BtnSide", "wait 0.4");
            Assert.Equal(0, Get("SidePanel").transform.localPosition.x, 1);

            string[] tools = { "BtnSwitchCam", "BtnScreenshot", "BtnRecord", "BtnReset", "BoxSwitchCam", "BoxScreenshot", "BoxRecord", "BoxRefound" };
            Run("click BtnTool", "click BtnBox", "wait 0.5");
            for (int i = 0; i < tools.Length; i++)
            {
                // There are eight buttons in two groups of four, with y = 100 * (i % 4) - 150:
                // -150, -50, 50, 150 in each group.
                Assert.Equal(100 * (i % 4) - 150, Get(tools[i]).transform.localPosition.y, 1);
                Assert.Equal(1, Get(tools[i]).transform.localScale.x, 3);
            }
            Assert.Equal("tool_on", Get("BtnTool").GetComponent<Image>().sprite.name);
            Assert.Equal("box_open", Get("BtnBox").GetComponent<Image>().sprite.name);
            // The box's screenshot button shows the confirm panel, and Cancel dismisses it before
            // the tools are folded.
            Run("click BoxScreenshot", "wait 0.5");
            Assert.True(Get("ConfirmPanel").activeSelf);
            Run("click BtnCancel", "wait 0.5");
            Run("click BtnTool", "click BtnBox", "wait 0.5");
            // Folded, every button sits at -300 with scale 0.
            Assert.True(Array.TrueForAll(tools, t => Get(t).transform.localPosition.y == -300 && Get(t).transform.localScale.x == 0));
            Assert.Equal("tool_off", Get("BtnTool").GetComponent<Image>().sprite.name);
            Assert.Equal("box_normal", Get("BtnBox").GetComponent<Image>().sprite.name);

            // Disabled and enabled again, one click on the tool button still opens its buttons.
            GameObject video = Get("VideoControll");
            video.SetActive(false);
            video.SetActive(true);
            Run("click BtnTool", "wait 0.5");
            Assert.Equal("tool_on", Get("BtnTool").GetComponent<Image>().sprite.name);
        }

        // Back loads Homepage.
        [Fact]
        public void BackLoadsHomepage()
        {
            // Back loads Homepage at once, with no wait command.
            Play(SceneType.land, "click BtnBack");
            Assert.Equal("Homepage", Application.loadedLevelName);
        }
    }
}
