/*
 * These tests play the Homepage scene through the example host: device and saved language choice,
 * loaders through LoadAr, the network and child-lock gate in front of the voice scene, swapping
 * the start buttons, sharing a card sheet, settings, panels, Escape to quit, and the play-time
 * lock. Each test sends host commands (scene, click, wait, net, lang and others) and then reads
 * scene names, object scales, texts, sprites and the log. Panels count as open at a scale above 0
 * and shut at 0. The constructor resets the static game state every test relies on, since it is
 * kept between tests.
 */
using System.IO;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ArCards.Tests
{
    // The home page and the play-time lock, played through the Homepage scene.
    public class HomeTests : HostTest
    {
        public HomeTests()
        {
            // Clearing the singletons and the count of timer starts lets each test's Homepage
            // create them again.
            DropMe.dragFlag = false;
            EveryPlayBlackListManager.CanSendRequest = false;
            WindowsController.Instance = null;
            ReventIndulgeSystemControl.Instance = null;
            ReventIndulgeSystemControl.InitTimes = 0;
            OFFManager.setting_isOpenShadow = false;
            OFFManager.setting_isExtendedTracking = false;
            // Narration starts on and both AR switches off, the state the settings tests expect.
            GlobalVal.OpenAsdie = true;
            LoadAr.scence = null;
        }

        static string Scene { get { return SceneManager.GetActiveScene().name; } }

        static Vector3 Scale(string name)
        {
            // Host.Get finds an object by its path, such as wifi/Circle for a shape under the wifi
            // panel.
            return Example.Host.Get(name).transform.localScale;
        }

        static string Text(string name)
        {
            return Example.Host.Get(name).GetComponent<UnityEngine.UI.Text>().text;
        }

        static string Sprite(string name)
        {
            return Example.Host.Get(name).GetComponent<UnityEngine.UI.Image>().sprite.name;
        }

        // Holds the named shape of a lock for some seconds.
        void Hold(string shape, string seconds)
        {
            // The hold time is a host wait, so a value such as 1.6 tells whether a hold is long
            // enough.
            Run("press " + shape, "wait " + seconds, "release " + shape);
        }

        // A device language ui.xml lists becomes I2's language and CurLang.
        [Fact]
        public void ListedDeviceLanguageBecomesCurrent()
        {
            // The device language is set before the scene loads, so Homepage reads it on start.
            Run("lang Korean", "scene Homepage");

            Assert.Equal("ko", LocalizationManager.CurrentLanguage);
            Assert.Equal("ko", PlayerPrefs.GetString("CurLang"));
            Assert.Equal("네트워크 오류입니다. 다시 시도하세요.", Text("error_text"));
        }

        [Fact]
        public void UnlistedDeviceLanguageGivesEnglishAndSavedLanguageWins()
        {
            // Japanese is not in ui.xml's list, so the app falls back to English and saves en.
            Run("lang Japanese", "scene Homepage");
            Assert.Equal("en", LocalizationManager.CurrentLanguage);
            Assert.Equal("en", PlayerPrefs.GetString("CurLang"));

            // A saved CurLang wins over the Korean device language on the next load.
            PlayerPrefs.SetString("CurLang", "es");
            Run("lang Korean", "scene Homepage");
            Assert.Equal("es", LocalizationManager.CurrentLanguage);
        }

        [Theory]
        [InlineData(SystemLanguage.ChineseSimplified, Langue.zh)]
        [InlineData(SystemLanguage.ChineseTraditional, Langue.zh_TW)]
        [InlineData(SystemLanguage.Korean, Langue.ko)]
        [InlineData(SystemLanguage.German, Langue.de)]
        [InlineData(SystemLanguage.French, Langue.en)]
        public void GetLocalLangMapsDeviceLanguageElseEnglish(SystemLanguage device, Langue expected)
        {
            // Only GetLocalLang's mapping is checked here; French has no entry and gives en.
            Engine.Language = device;
            Assert.Equal(expected, Homepage_UGUI.GetLocalLang());
        }

        // Each loader goes through LoadAr to its scene; Main.sceneType follows the name.
        [Fact]
        public void LoadersGoThroughLoadArToTheirScene()
        {
            // Each pair is a Homepage button and the scene it should end in; home goes back to
            // Homepage.
            foreach (string[] c in new[] { new[] { "land", "Ar_land" }, new[] { "vehicles", "Ar_vehicles" }, new[] { "qr", "CheckQRCode" }, new[] { "pet", "PetMode" }, new[] { "home", "Homepage" } })
            {
                // Resetting sceneType shows that the load, not an earlier test, set it.
                Main.sceneType = SceneType.unknow;
                Run("scene Homepage", "click " + c[0]);
                // LoadAr comes first, and 0.2 s later the target scene is active.
                Assert.Equal("LoadAr", Scene);
                Run("wait 0.2");
                Assert.Equal(c[1], Scene);
                Assert.Equal(Main.SceneNameToType(c[1]), Main.sceneType);
            }
        }

        // On mobile data the child lock opens; holding the named shape loads the voice scene.
        [Fact]
        public void CarrierOpensChildLockAndTheNamedShapeLoadsVoiceScene()
        {
            // On mobile data Voice opens the wifi lock panel at full scale instead of loading.
            Run("scene Homepage", "net carrier", "click Voice", "wait 0.5");
            Assert.Equal(Vector3.one, Scale("wifi"));
            Assert.Equal("You are on mobile data. Ask a grown-up to unlock.", Text("iswifi"));
            // Childsuo.gra is the shape the prompt names, so the test reads it instead of fixing
            // one.
            Assert.Equal("Press and hold the " + Childsuo.gra.ToString().ToLower(), Text("wifiTs"));

            // A 1.6 s hold on that shape unlocks and starts the voice scene.
            Hold("wifi/" + Childsuo.gra, "1.6");
            Run("wait 0.2");
            Assert.Equal("voicescene", Scene);
        }

        [Fact]
        public void NoNetworkShowsTheErrorTipForThreeSecondsAndLanLoadsVoiceScene()
        {
            // With no network Voice shows the error tip at x scale 1, and LoadAr is never loaded.
            Run("scene Homepage", "net none", "click Voice", "wait 0.5");
            Assert.Equal(1, Scale("error_Tishi").x);
            Run("wait 3");
            // The tip shuts again within the 3 s wait.
            Assert.Equal(0, Scale("error_Tishi").x);
            Assert.DoesNotContain("Loaded scene LoadAr", Log);

            // On a LAN Voice goes straight to the voice scene without a lock.
            Run("net lan", "click Voice", "wait 0.2");
            Assert.Equal("voicescene", Scene);
        }

        [Fact]
        public void ShortHoldOrAnotherShapeKeepsTheChildLockShut()
        {
            Run("scene Homepage", "net carrier", "click Voice");
            string shape = Childsuo.gra.ToString();
            // A 1.4 s hold does not unlock, so together with the 1.6 s case the limit lies between
            // 1.4 and 1.6 s.
            Hold("wifi/" + shape, "1.4");
            foreach (string other in new[] { "Triangle", "Circle", "Square" })
            {
                if (other != shape)
                {
                    // The other shapes stay locked even when held 2 s.
                    Hold("wifi/" + other, "2");
                }
            }
            Run("wait 0.2");
            Assert.DoesNotContain("Loaded scene LoadAr", Log);
        }

        // Dropping one start image on the other swaps the sprites and the two actions.
        [Fact]
        public void DropSwapsSpritesAndButtonActions()
        {
            // The Start image is dropped on Voice; no network keeps the clicks on Homepage.
            Run("scene Homepage", "net none", "drop Start Voice");
            Assert.Equal("Voice", Sprite("StartPanel/Start"));
            Assert.Equal("Start", Sprite("StartPanel/Voice"));

            Run("click Start");
            // LoadAr.scence records the scene each button asks for, which shows that the actions
            // were swapped along with the sprites.
            Assert.Equal("voicescene", LoadAr.scence);
            Run("click Voice");
            Assert.Equal("Ar_land", LoadAr.scence);
        }

        [Fact]
        public void SwapIsKeptWhenHomepageLoadsAgain()
        {
            // After the reload Start still asks for the voice scene; no network keeps the app on
            // Homepage, yet LoadAr.scence is already set.
            Run("scene Homepage", "drop Start Voice", "scene Homepage", "net none", "click Start");
            Assert.Equal("voicescene", LoadAr.scence);
            Assert.Equal("Homepage", Scene);
        }

        // The card sheet comes out of the app once and is handed to the share call.
        [Fact]
        public void SheetIsCopiedOnceAndShared()
        {
            // The sheet is copied into persistentDataPath, and that copy is the file handed to
            // share.
            string copy = Path.Combine(Application.persistentDataPath, "matGlobal_ocean.pdf");
            Run("scene Homepage", "click print_ocean", "click share", "wait 0.1");
            Assert.Equal("print_ocean", Sprite("preview"));
            Assert.Contains("android: share file " + copy, Log);
            // The copy is byte for byte the sheet in the app's assets.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Application.dataPath, "assets", "matGlobal_ocean.pdf")), File.ReadAllBytes(copy));

            // Overwriting the copy with a marker shows that a second share does not copy again.
            File.WriteAllText(copy, "kept");
            Run("click share", "wait 0.1");
            Assert.Equal("kept", File.ReadAllText(copy));
        }

        // The settings show the saved state, Save stores the switches, a world follows.
        [Fact]
        public void SettingsShowSavedStateSaveStoresAndWorldFollows()
        {
            // Shadow is saved as on, so the shadow knob should sit at x 30 (on) and tracking at
            // -30 (off).
            OFFManager.setting_isOpenShadow = true;
            Run("scene Homepage", "click btn_setting", "wait 0.5");
            Assert.Equal(30, Example.Host.Get("shadow/knob").transform.localPosition.x);
            Assert.Equal(-30, Example.Host.Get("tracking/knob").transform.localPosition.x);

            // Each switch flips, and only Save writes them; narration is GlobalVal.OpenAsdie.
            Run("click shadow", "click tracking", "click narration", "click save", "wait 0.5");
            Assert.False(OFFManager.setting_isOpenShadow);
            Assert.True(OFFManager.setting_isExtendedTracking);
            Assert.False(GlobalVal.OpenAsdie);
            Assert.Equal(0, Scale("set").x);

            // Ar_land reads the saved switch: shadow off leaves ShadowPlane inactive.
            Run("scene Ar_land");
            Assert.False(Example.Host.Get("ShadowPlane").activeSelf);
        }

        [Fact]
        public void CancelTurnsChangedTogglesBack()
        {
            // Cancel turns the changed switches back: shadow to off at -30, narration to on at 30,
            // and both saved values stay as they were.
            Run("scene Homepage", "click btn_setting", "click shadow", "click narration", "wait 0.5", "click cancel", "wait 0.5");

            Assert.Equal(-30, Example.Host.Get("shadow/knob").transform.localPosition.x);
            Assert.Equal(30, Example.Host.Get("narration/knob").transform.localPosition.x);
            Assert.False(OFFManager.setting_isOpenShadow);
            Assert.True(GlobalVal.OpenAsdie);
        }

        // Panels scale open and shut, links, film, sound, the iOS buttons, Browse, Shop and a wide screen.
        [Fact]
        public void PanelsLinksFilmSoundAndIosButtons()
        {
            // Language window opens to scale 1 and lang_close shuts it to 0.
            Run("scene Homepage", "click btn_language", "wait 0.5");
            Assert.Equal(Vector3.one, Scale("lauguageWindow"));
            Run("click lang_close", "wait 0.5");
            Assert.Equal(Vector3.zero, Scale("lauguageWindow"));
            // The iOS purchase button is hidden, and the iOS print and language buttons sit at
            // mirrored corners.
            Assert.False(Example.Host.Get("btn_iap_ios").activeSelf);
            Assert.Equal(new Vector3(800, 400, 0), Example.Host.Get("btn_print_ios").transform.position);
            Assert.Equal(new Vector3(-800, 400, 0), Example.Host.Get("btn_language").transform.position);

            // The device language at each discover click picks the link, one for Chinese and
            // another for French.
            Run("lang ChineseSimplified", "click discover", "lang French", "click discover", "click btn_help");
            Assert.Contains("Application.OpenURL: http://apps-cn.example/app/1000", Log);
            Assert.Contains("Application.OpenURL: https://games.example/home", Log);
            Assert.Contains("Handheld.PlayFullScreenMovie: obnotra.mp4", Log);
            // Help plays the movie and the log shows the sound.
            Assert.Contains("play bu", Log);

            Run("click explore");
            Assert.Equal("Browse", Scene);
            Run("scene Homepage", "click btn_buy", "click toshop");
            Assert.Equal("Shop", Scene);

            // A 2340 by 1080 screen gives the worlds grid a spacing of (0, 10).
            Run("screen 2340 1080", "scene Homepage");
            Assert.Equal(new Vector2(0, 10), Example.Host.Get("worlds").GetComponent<GridLayoutGroup>().spacing);
        }

        // Escape twice within 1.5 s on Homepage quits, once on CheckQRCode too.
        [Fact]
        public void EscapeTwiceQuits()
        {
            // A second Escape 0.3 s after the first quits Homepage.
            Run("scene Homepage", "key Escape", "wait 0.3", "key Escape");
            Assert.False(host.Running);
            // The quit flag is cleared so CheckQRCode is checked from a fresh state; there one
            // Escape quits.
            Engine.QuitRequested = false;
            Run("scene CheckQRCode", "key Escape");
            Assert.False(host.Running);
        }

        [Fact]
        public void EscapeOnceOrTwiceFurtherApartDoesNotQuit()
        {
            // Presses 1.6 s apart fall outside the 1.5 s window, so the app keeps running.
            Run("scene Homepage", "key Escape", "wait 1.6", "key Escape", "wait 2");
            Assert.True(host.Running);
        }

        // After 1200 s of use the lock shows a shape; holding it 1.5 s closes the lock.
        [Fact]
        public void LockShowsAfterUseAndTheNamedShapeClosesIt()
        {
            Run("scene Homepage");
            // At 1199 s of use a 1.5 s wait crosses 1200 s, and the lock opens at scale 1.5.
            ReventIndulgeSystemControl.Instance.curTim = 1199;
            Run("wait 1.5");
            Assert.Equal(1.5f, Scale("lock").x);
            Assert.Equal("Press and hold the " + Childsuo.gra.ToString().ToLower(), Text("lockTs"));

            Hold("lock/" + Childsuo.gra, "1.6");
            Run("wait 0.5");
            Assert.Equal(0, Scale("lock").x);
            // Closing the lock restarts the play time from about 0.
            Assert.InRange(ReventIndulgeSystemControl.Instance.curTim, 0, 1);
        }

        [Fact]
        public void LockOpensAt1200sClosesAfter180sAndSurvivesReload()
        {
            // Loading Homepage twice keeps one WindowsController.
            Run("scene Homepage", "scene Homepage", "wait 0.1");
            Assert.Single(Object.FindObjectsOfType<WindowsController>());
            ReventIndulgeSystemControl timer = ReventIndulgeSystemControl.Instance;
            // Unity's bool conversion checks that the timer object still exists.
            Assert.True(timer);

            // 1199.9 plus 0.2 crosses 1200 s; about 179.8 s later the lock is still open, and 0.5
            // s more passes 180 s and shuts it.
            timer.curTim = 1199.9f;
            Run("wait 0.2");
            Assert.True(WindowsController.Instance.IsShow);
            Run("wait 179.7");
            Assert.True(WindowsController.Instance.IsShow);
            Run("wait 0.5");
            Assert.False(WindowsController.Instance.IsShow);
            // Shutting restarts curTim, so it holds only the time since then, under 0.5 s.
            Assert.InRange(timer.curTim, 0, 0.5f);
        }
    }
}
