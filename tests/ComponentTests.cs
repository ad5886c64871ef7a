/*
 * Tests the small components one at a time, each built inside Engine.Build on a minimal object
 * tree and driven with Engine.Frame or Engine.Run of simulated time. Input, touches, GUI presses
 * and pointer hits are faked through host entries, and log lines and component state are then
 * checked. Model builds the animated model several tests share. Plain helpers such as TimeTools,
 * the FSM classes and IsPointInCam are called directly, without a scene.
 */
using System;
using System.Collections.Generic;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ArCards.Tests
{
    // The small components, each on the object tree it needs.
    public class ComponentTests : EngineTest
    {
        // A model as the effect scenes hold it: legacy takes, a renderer, the effect controller.
        static EffectController Model(string name, Transform parent = null)
        {
            // The model has the three legacy takes EffectController plays, named Take 000, Take
            // 001 and Take 002. A MeshRenderer sits on it because the later TriggerMotion check
            // depends on the state of renderers.
            GameObject go = Kit.Go(name, parent);
            Animation anim = go.AddComponent<Animation>();
            foreach (string take in new[] { "Take 000", "Take 001", "Take 002" })
            {
                anim.AddClip(new AnimationClip(take, 1), take);
            }
            go.AddComponent<MeshRenderer>();
            return go.AddComponent<EffectController>();
        }

        [Fact]
        public void AnimImageStepsSortedFramesAtFps()
        {
            Image img = null;
            AnimImage anim = null;
            // The fields are set inside the Build callback, before the engine steps any frame.
            Engine.Build(() =>
            {
                img = Kit.Ui("anim").AddComponent<Image>();
                anim = img.gameObject.AddComponent<AnimImage>();
                // An ordinal sort orders the names f1, f10, f2. At 4 fps one step is 7.5/30 s, and
                // the first step moves to f10, so nothing shows at 7/30 s. f10 shows at 8/30 s and
                // f2 at 16/30 s.
                anim.sprites = Kit.Sprites("f2", "f10", "f1");
                anim.fps = 4;
                anim.sort = true;
            });

            Engine.Run(7 / 30f);
            Assert.Null(img.sprite);
            Engine.Run(1 / 30f);
            Assert.Equal("f10", img.sprite.name);
            Engine.Run(8 / 30f);
            Assert.Equal("f2", img.sprite.name);
            // Pausing holds f2 for a whole second, and Stop goes back to the first sorted frame,
            // f1.
            anim.Pause();
            Engine.Run(1);
            Assert.Equal("f2", img.sprite.name);
            anim.Stop();
            Assert.Equal("f1", img.sprite.name);
            // After Play the steps restart: f10 at 8/30 s, then f2, then f1 at 24/30 s after the
            // list wraps.
            anim.Play();
            Engine.Run(8 / 30f);
            Assert.Equal("f10", img.sprite.name);
            Engine.Run(16 / 30f);
            Assert.Equal("f1", img.sprite.name);
        }

        [Fact]
        public void CardShowsItsAnimalTwoSecondsPerClick()
        {
            CardOnClicked card = null;
            GameObject animal = null;
            Engine.Build(() =>
            {
                card = Kit.Add<CardOnClicked>("card");
                animal = Kit.Go("animal", card.transform);
                animal.SetActive(false);
            });
            Engine.Frame();

            // The first click shows the animal for 2 s. The click at 1 s does not extend that
            // time, since the animal is hidden at 2.1 s. A click after it hides shows the animal
            // again.
            card.OnClicked();
            Assert.True(animal.activeSelf);
            Engine.Run(1);
            card.OnClicked();
            Engine.Run(1.1f);
            Assert.False(animal.activeSelf);
            card.OnClicked();
            Engine.Run(1.5f);
            Assert.True(animal.activeSelf);
        }

        [Fact]
        public void EffectControllerPlaysTakesWithTheirEvents()
        {
            EffectController fx = null;
            Engine.Build(() =>
            {
                fx = Model("fx");
                fx.emit1 = Kit.Add<ParticleEmitter>("spark", fx.transform);
                fx.emit1Delay = 0.2f;
                fx.wav1 = Kit.Add<AudioSource>("boom", fx.transform);
                fx.wav1.clip = Kit.Clip("boom");
                fx.wav1Delay = 0.5f;
            });
            Animation anim = fx.GetComponent<Animation>();
            Engine.Frame();
            // The emitter and sound delays become events at 0.2 s and 0.5 s on Take 001 only.
            Assert.Equal(new[] { 0.2f, 0.5f }, Array.ConvertAll(anim["Take 001"].clip.events, e => e.time));
            Assert.Empty(anim["Take 002"].clip.events);

            // Space plays Take 001. At 0.4 s the 0.2 s spark event has fired, but the 0.5 s sound
            // has not.
            Input.HostKey(KeyCode.Space);
            Engine.Run(0.4f);
            Assert.True(anim.IsPlaying("Take 001"));
            Assert.Contains("particles spark emit 1", Log);
            Assert.DoesNotContain("play boom", Log);
            Engine.Run(1);
            Assert.Contains("play boom", Log);
            // After the take ends, the model is back on Take 000.
            Assert.True(anim.IsPlaying("Take 000"));
            // A touch that begins also starts Take 001.
            Input.HostTouches(new Touch { phase = TouchPhase.Began });
            Engine.Frame();
            Assert.True(anim.IsPlaying("Take 001"));

            anim.Stop();
            // While a child renderer is disabled, TriggerMotion plays nothing. Once it is enabled,
            // the take plays and returns to Take 000 within 1.1 s.
            Renderer part = Kit.Add<MeshRenderer>("part", fx.transform);
            part.enabled = false;
            fx.SendMessage("TriggerMotion");
            Assert.False(anim.isPlaying);
            part.enabled = true;
            fx.SendMessage("TriggerMotion");
            Engine.Run(1.1f);
            Assert.True(anim.IsPlaying("Take 000"));
        }

        [Fact]
        public void EffectFollowKeepsAboveTargetAndStopsEmitting()
        {
            EffectFollow follow = null;
            Transform target = Kit.Go("target").transform;
            target.position = new Vector3(1, 2, 3);
            Engine.Build(() =>
            {
                follow = Kit.Add<EffectFollow>("follow");
                follow.gameObject.AddComponent<ParticleEmitter>();
                follow.target = target;
            });
            // The follower is set 8 units above the target already during Build: (1, 2, 3) gives
            // (1, 10, 3).
            Assert.Equal(new Vector3(1, 10, 3), follow.transform.position);

            target.position = new Vector3(4, 0, 0);
            target.eulerAngles = new Vector3(0, 90, 0);
            Engine.Run(0.4f);
            // The target at (4, 0, 0) gives (4, 8, 0), and the target's yaw of 90 is copied.
            // Emission is still on at 0.4 s and off by 0.6 s.
            Assert.Equal(new Vector3(4, 8, 0), follow.transform.position);
            Assert.Equal(90, follow.transform.eulerAngles.y, 3);
            Assert.True(follow.GetComponent<ParticleEmitter>().emit);
            Engine.Run(0.2f);
            Assert.False(follow.GetComponent<ParticleEmitter>().emit);
        }

        [Fact]
        public void FadeInOutParticlesFollowsEffectVisibility()
        {
            EffectSettings settings = null;
            ParticleSystem[] ps = null;
            Engine.Build(() =>
            {
                settings = Kit.Add<EffectSettings>("effect");
                ps = new[] { Kit.Add<ParticleSystem>("p1", settings.transform), Kit.Add<ParticleSystem>("p2", settings.transform) };
                Kit.Add<FadeInOutParticles>("fade", Kit.Go("inner", settings.transform).transform);
            });
            // Only p1 is started by hand. Hiding the effect stops both systems and turns their
            // emission off, and showing it again plays both, including p2.
            ps[0].Play();
            Engine.Frame();

            settings.IsVisible = false;
            Engine.Frame();
            Assert.All(ps, p => Assert.False(p.isPlaying || p.enableEmission));
            settings.IsVisible = true;
            Engine.Frame();
            Assert.All(ps, p => Assert.True(p.isPlaying && p.enableEmission));
        }

        [Fact]
        public void LightsFollowCameraAndShadowSetting()
        {
            GameObject cam = Kit.Go("cam");
            LightController light = null;
            LightShadowControl shadow = null;
            // Shadows are switched off before Build, so the components start without them.
            OFFManager.setting_isOpenShadow = false;
            Engine.Build(() =>
            {
                light = Kit.Add<LightController>("light");
                light.mCam = cam;
                light.transform.position = new Vector3(0, 5, 0);
                shadow = light.gameObject.AddComponent<LightShadowControl>();
                light.gameObject.AddComponent<Light>();
                shadow.shadowPlane = Kit.Go("plane");
            });
            cam.transform.position = new Vector3(1, 2, 3);
            cam.transform.eulerAngles = new Vector3(10, 20, 0);
            Engine.Frame();

            // The light keeps its own height of 5 and takes the camera's x and z. Its yaw is the
            // camera's 20 plus 45, which gives 65, and its pitch is the camera's 10.
            Assert.Equal(new Vector3(1, 5, 3), light.transform.position);
            Assert.Equal(65, light.transform.eulerAngles.y, 3);
            Assert.Equal(10, light.transform.eulerAngles.x, 3);
            Assert.Equal(LightShadows.None, light.GetComponent<Light>().shadows);
            Assert.False(shadow.shadowPlane.activeSelf);
            // OpenShadow turns on soft shadows and the shadow plane.
            shadow.OpenShadow();
            Assert.Equal(LightShadows.Soft, light.GetComponent<Light>().shadows);
            Assert.True(shadow.shadowPlane.activeSelf);
        }

        [Fact]
        public void ShadowFactoryMakesOnePanel()
        {
            ShadowFactory factory = null;
            Engine.Build(() =>
            {
                factory = Kit.Add<ShadowFactory>("shadows");
                factory.NomalShadPanel = Kit.Go("panel");
            });
            Engine.Frame();

            // The panel is cloned once, and repeated calls return that same clone, so only one
            // "panel(Clone)" exists.
            GameObject panel = ShadowFactory.sInstance.GetShadowPanel();
            Assert.Same(factory, ShadowFactory.sInstance);
            Assert.Same(panel, factory.GetShadowPanel());
            Assert.Single(Array.FindAll(Engine.AllObjects(), g => g.name == "panel(Clone)"));
        }

        [Fact]
        public void SpawnParticleRootDropsChildrenWhenDisabled()
        {
            SpawnParticleRoot root = null;
            Engine.Build(() =>
            {
                root = Kit.Add<SpawnParticleRoot>("spawn");
                Kit.Go("a", root.transform);
                Kit.Go("b", root.transform);
                Kit.Go("c", root.transform);
            });
            Engine.Frame();

            // Disabling the root removes all three children.
            root.gameObject.SetActive(false);
            Engine.Frame();
            Assert.Equal(0, root.transform.childCount);
        }

        [Fact]
        public void TimersFireOnceUnlessEnded()
        {
            Timers timers = null;
            Engine.Build(() => timers = Kit.Add<Timers>("timers"));
            int fired = 0;

            // The first timer is ended at 0.5 s and never fires. The second one, started at 0.5 s,
            // has not fired after 0.9 s but has fired once after 1.1 s, and it stays at one for
            // the next 2 s.
            timers.Start_Timer(1, true, () => fired++);
            Engine.Run(0.5f);
            timers.End_Timer();
            timers.Start_Timer(1, true, () => fired++);
            Engine.Run(0.9f);
            Assert.Equal(0, fired);
            Engine.Run(0.2f);
            Assert.Equal(1, fired);
            Engine.Run(2);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void TimeToolsRoundTripAndDifferences()
        {
            DateTime a = new DateTime(2024, 3, 5, 9, 7, 8);
            DateTime b = TimeTools.AddMinutes(a, 90);

            // The hour is not zero-padded, while the other fields are. A date with a space instead
            // of the underscore cannot be parsed back and throws FormatException.
            Assert.Equal("2024-03-05_9:07:08", TimeTools.CoverTime(a));
            Assert.Equal(a, TimeTools.TimeCover(TimeTools.CoverTime(a)));
            Assert.Throws<FormatException>(() => TimeTools.TimeCover("2024-03-05 09:07:08"));
            // Ninety minutes apart gives 1.5 hours and 90 minutes. GetSeconds with the later time
            // first gives -5400, so each difference is the second argument minus the first. 86400
            // s make one day.
            Assert.Equal(1.5, TimeTools.GetHours(a, b));
            Assert.Equal(90, TimeTools.GetMinutes(a, b));
            Assert.Equal(-5400, TimeTools.GetSeconds(b, a));
            Assert.Equal(1, TimeTools.GetDays(a, TimeTools.AddSeconds(a, 86400)));
        }

        /// <summary>
        /// Each callback appends a line to the shared list, so the tests can check the order of
        /// enter, run and exit.
        /// </summary>
        class State : FSMState<List<string>>
        {
            readonly string name;
            public State(string name) { this.name = name; }
            public override void Enter(List<string> log) { log.Add("enter " + name); }
            public override void Execute(List<string> log) { log.Add("run " + name); }
            public override void Exit(List<string> log) { log.Add("exit " + name); }
            public override string Name() { return name; }
        }

        [Fact]
        public void FsmChangesRevertsPushesAndPops()
        {
            List<string> log = new List<string>();
            State a = new State("a"), b = new State("b"), c = new State("c");
            FSM<List<string>> fsm = new FSM<List<string>>();
            fsm.Configure(log, a);
            // Reverting before any change adds nothing to the log. Reverting after the change to b
            // exits b and enters a again, after which b is the previous state.
            fsm.RevertToPrevious();
            fsm.Update();
            fsm.ChangeState(b);
            fsm.RevertToPrevious();
            Assert.Equal(new[] { "enter a", "run a", "exit a", "enter b", "exit b", "enter a" }, log);
            Assert.Same(a, fsm.GetCurrent());
            Assert.Same(b, fsm.GetPrevious());

            log.Clear();
            // Pushing b does not exit a, and popping b runs a again without re-entering it.
            // ChangeState exits a and enters c on top of the stack. After c is popped, Update and
            // a further pop on the empty stack add nothing, and the count is 0.
            StackedFSM<List<string>> stack = new StackedFSM<List<string>>();
            stack.Configure(log, a);
            stack.PushState(b);
            stack.Update();
            stack.PopState();
            stack.Update();
            stack.ChangeState(c);
            stack.PopState();
            stack.Update();
            stack.PopState();
            Assert.Equal(new[] { "enter a", "enter b", "run b", "exit b", "run a", "exit a", "enter c", "exit c" }, log);
            Assert.Equal(0, stack.GetStateCount());
        }

        [Fact]
        public void IsPointInCamTestsTheFourSidesOnly()
        {
            Camera cam = null;
            Engine.Build(() => cam = Kit.Add<Camera>("cam"));
            // The camera stands at height 1 facing +x. A point 500 units away, past the far plane
            // of 100, still counts as inside, so only the four sides are tested. Points to the
            // sides, above, below and behind count as outside.
            cam.transform.position = new Vector3(0, 1, 0);
            cam.transform.eulerAngles = new Vector3(0, 90, 0);
            cam.farClipPlane = 100;

            Assert.True(MyUtilityMono.IsPointInCam(cam, new Vector3(10, 1, 0)));
            Assert.True(MyUtilityMono.IsPointInCam(cam, new Vector3(500, 1, 0)));
            foreach (Vector3 p in new[] { new Vector3(10, 1, 12), new Vector3(10, 1, -12), new Vector3(10, 8, 0), new Vector3(10, -6, 0), new Vector3(-10, 1, 0) })
            {
                Assert.False(MyUtilityMono.IsPointInCam(cam, p));
            }
        }

        [Fact]
        public void PointerOverUiCountsRaycastHits()
        {
            Canvas canvas = null, other = null;
            GameObject button = null;
            Engine.Build(() =>
            {
                Kit.Add<EventSystem>("EventSystem");
                canvas = Kit.Ui("canvas").AddComponent<Canvas>();
                canvas.gameObject.AddComponent<GraphicRaycaster>();
                other = Kit.Ui("other").AddComponent<Canvas>();
                other.gameObject.AddComponent<GraphicRaycaster>();
                button = Kit.Button("button", canvas.transform).gameObject;
            });
            Vector2 at = new Vector2(100, 100);

            // The host sets which object the pointer is over. The interface variant returns a
            // count of hits instead of a bool, and the canvas checks are true only for the canvas
            // that holds the button.
            EventSystem.HostPointerOver = button;
            Assert.True(PointerOverUI.Instance.IsPointerOverUIObject());
            Assert.Equal(1, IPointerOverUI.Instance.IsPointerOverUIObject());
            Assert.True(PointerOverUI.Instance.IsPointerOverUIObject(canvas, at));
            Assert.True(IPointerOverUI.Instance.IsPointerOverUIObject(canvas, at));
            Assert.False(PointerOverUI.Instance.IsPointerOverUIObject(other, at));
            Assert.False(IPointerOverUI.Instance.IsPointerOverUIObject(other, at));
            EventSystem.HostPointerOver = null;
            Assert.False(PointerOverUI.Instance.IsPointerOverUIObject());
            Assert.Equal(0, IPointerOverUI.Instance.IsPointerOverUIObject());
        }

        [Fact]
        public void ManagerSwitchesLanguageAndTriggersCardMotion()
        {
            Manager manager = null;
            EffectController model = null;
            Engine.Build(() =>
            {
                manager = Kit.Add<Camera>("Main Camera").gameObject.AddComponent<Manager>();
                manager.iso = new Texture2D(4, 4) { name = "iso" };
                manager.change = new Texture2D(4, 4) { name = "change" };
                manager.english = new Texture2D(4, 4) { name = "english" };
                manager.motion = new Texture2D(4, 4) { name = "motion" };
                GameObject card = Kit.Go("card");
                model = Model("model", card.transform);
                manager.cards = new[] { card };
            });
            Engine.Frame();
            // The manager on Main Camera logs the camera's display range when it starts.
            Assert.Contains("Camera displays from 0 to 1920 pixel", Log);

            // After L, and after a press of english, en is true. A press of change makes it false,
            // and motion plays Take 001 on the card's model.
            Input.HostKey(KeyCode.L);
            Engine.Frame();
            Assert.True(manager.en);
            GUI.HostPress("english");
            Engine.Frame();
            Assert.True(manager.en);
            GUI.HostPress("change");
            Engine.Frame();
            Assert.False(manager.en);
            GUI.HostPress("motion");
            Engine.Frame();
            Assert.True(model.GetComponent<Animation>().IsPlaying("Take 001"));
        }

        [Fact]
        public void TestButtonMovesObject()
        {
            Test test = null;
            Engine.Build(() =>
            {
                test = Kit.Add<Test>("test");
                test.go = Kit.Go("go");
            });
            Engine.Frame();

            // The do button moves the object: after 1 s its x is between 0.2 and 0.5, and 1.1 s
            // later it has reached (0.55, 1.99, 2.33).
            GUI.HostPress("do");
            Engine.Run(1);
            Assert.InRange(test.go.transform.position.x, 0.2f, 0.5f);
            Engine.Run(1.1f);
            Assert.Equal(new Vector3(0.55f, 1.99f, 2.33f), test.go.transform.position);
        }
    }
}
