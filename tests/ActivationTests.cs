/*
 * Tests the card-activation flow by loading scenes, raising image-target and QR events through the
 * host, and checking dialogs, log lines, stored activation flags and the active scene. Each scene
 * test first calls Open, which reads the XML, sets the language, registers the scenes, loads the
 * scene and gives it half a second of simulated time, in that order. Private helpers of
 * CheckQrCodeLogin are called by reflection through Call, so their parsing rules can be tested
 * without a scene.
 */
using System.Reflection;
using EasyAR;
using Example;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ArCards.Tests
{
    public class ActivationTests : EngineTest
    {
        static string Text(string name)
        {
            return Host.Get(name).GetComponent<Text>().text;
        }

        static int Dialogs
        {
            get { return Object.FindObjectsOfType<Dialog>().Length; }
        }

        static object Call(string method, params object[] args)
        {
            // Looks up a non-public instance method by name and invokes it on a fresh
            // CheckQrCodeLogin added to a new GameObject. A wrong name leaves m null and fails at
            // Invoke. MethodInfo.Invoke writes ref and out results back into args, which
            // HandleJsonReadsPresentFieldsAndZerosAbsentOnes relies on.
            MethodInfo m = typeof(CheckQrCodeLogin).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
            return m.Invoke(new GameObject().AddComponent<CheckQrCodeLogin>(), args);
        }

        static void Open(string scene, string lang)
        {
            // The flag is cleared before ReadXml, so every Open starts it from the same value and
            // not from whatever an earlier test left.
            GlobalVal.breadxml = false;
            GlobalVal.ReadXml();
            LocalizationManager.CurrentLanguage = lang;
            Scenes.RegisterAll();
            Engine.LoadScene(scene);
            // Half a second of simulated time lets the new scene settle before the test raises
            // events.
            Engine.Run(0.5f);
        }

        // A card in a locked world opens the dialog in the current language; OK goes to the scan page.
        [Fact]
        public void LockedWorldCardOpensDialogAndOkGoesToQrScan()
        {
            // The mode is set to fromhome so the change to fromar after OK shows that the OK
            // handler set it.
            GlobalVal.mode = Mode.fromhome;
            Open("Ar_land", "es");
            ImageTargetBaseBehaviour.HostFound("xiong");
            Engine.Run(0.5f);

            Assert.Equal(1, Dialogs);
            // Only the tail of the title is checked, because the text before the help link is
            // localized.
            Assert.EndsWith("Ayuda: <color=#0000ffff><i>www.obnotra.com</i></color>", Text("DialogTitle"));
            Assert.Equal("Aceptar", Text("DialogOKText"));
            Assert.Equal("Cancelar", Text("DialogCancelText"));
            Host.Click(Host.Get("DialogOK"));
            Engine.Run(0.5f);
            Assert.Equal(Mode.fromar, GlobalVal.mode);
            Assert.Contains("Loaded scene LoadQR", Log);
            Assert.Equal("CheckQRCode", SceneManager.GetActiveScene().name);
        }

        // While the dialog is open no second one comes; Cancel closes it and a later card opens it again.
        [Fact]
        public void DialogShownOnceUntilClosed()
        {
            Open("Ar_land", "en");
            ImageTargetBaseBehaviour.HostFound("xiong");
            // Two cards are found in the same frame, yet only one dialog may appear.
            ImageTargetBaseBehaviour.HostFound("shizi");
            Engine.Run(0.2f);
            Assert.Equal(1, Dialogs);

            Host.Click(Host.Get("DialogCancel"));
            Engine.Run(0.2f);
            Assert.Equal(0, Dialogs);
            // shizi is still tracked, so it must be lost and found again to raise a new found
            // event.
            ImageTargetBaseBehaviour.HostLost("shizi");
            ImageTargetBaseBehaviour.HostFound("shizi");
            Engine.Run(0.2f);
            Assert.Equal(1, Dialogs);
        }

        // A key is checked with the virtual device id and refused, the world stays locked,
        // scanning goes on; back stops the camera and loads Homepage.
        [Fact]
        public void ScannedKeyIsRefusedAndScanningGoesOn()
        {
            // With the sky world chosen, the refused key must leave Activated_sky at 0.
            Main.sceneType = SceneType.sky;
            Open("CheckQRCode", "en");
            Host.Click(Host.Get("BtnRestQR"));
            Engine.LoadScene("CheckQRCode");
            Host.ShowQr("cn00020012345678ab");
            Engine.Run(1);

            // The request carries the scanned key, pid and the virtual device id, followed by
            // further parameters.
            Assert.Contains("key=cn00020012345678ab&pid=0112&did=" + Debug_QR.virtualDeviceId + "&", Log);
            Assert.Equal("Invalid activation code.", Text("wait_label"));
            Assert.Equal(0, PlayerPrefs.GetInt("Activated_sky", 0));
            Engine.Run(3.5f);
            Assert.False(Host.Get("scantip").activeSelf);
            // Split gives one more part than there are matches: a log holding
            // "activation_device.do" twice splits into three parts, which means two requests, so
            // scanning went on after the refusal.
            Assert.Equal(2, Log.Split("activation_device.do").Length - 1);

            Host.Click(Host.Get("returnbtn"));
            Engine.Run(1);
            // "Camera 0" is the first host device, which WebCamTexture picks when it is given no
            // device name.
            Assert.Contains("camera Camera 0 stops", Log);
            Assert.Equal("Homepage", SceneManager.GetActiveScene().name);
        }

        // A code of another length shows the invalid-key message without a licence check; no code shows nothing.
        [Fact]
        public void ShortCodeIsInvalidKeyAndNoCodeShowsNothing()
        {
            Open("CheckQRCode", "en");
            // An empty code must leave wait_label hidden.
            Host.ShowQr("");
            Engine.Run(1);
            Assert.False(Host.Get("wait_label").activeSelf);

            // The scan camera disabled and enabled again plays and scans anew.
            GameObject cam = Host.Get("ScanCamera");
            // Turning the camera off and on runs its disable and enable steps, after which it must
            // scan again.
            cam.SetActive(false);
            cam.SetActive(true);
            Host.ShowQr("12345");
            Engine.Run(1);
            Assert.Equal("Invalid activation code.", Text("wait_label"));
            // A code of the wrong length is refused locally, so no licence request reaches the
            // log.
            Assert.DoesNotContain("checklic", Log);
        }

        [Theory]
        [InlineData("cn0001001234567812", SceneType.land)]
        [InlineData("cn0002001234567812", SceneType.sky)]
        [InlineData("cn0003001234567812", SceneType.ocean)]
        [InlineData("cn0004001234567812", SceneType.vehicles)]
        [InlineData("cn0007001234567812", SceneType.unknow)]
        [InlineData("cn000x001234567812", SceneType.unknow)]
        [InlineData("cn00010012345678", SceneType.unknow)]
        public void SceneTypeByReadsSixthCharacter(string key, SceneType expected)
        {
            // The character at index 5 picks the world: '1' land, '2' sky, '3' ocean, '4'
            // vehicles, while '7' and 'x' give unknow. The 16-character key also gives unknow
            // although its sixth character is '1', so the length is checked as well.
            Assert.Equal(expected, Call("SceneTypeBy", key));
        }

        [Theory]
        [InlineData("cn0001", "cn")]
        [InlineData("us0001", "us")]
        [InlineData("jp0001", "us")]
        [InlineData("120001", "cn")]
        public void GetNationByFirstTwoCharacters(string key, string expected)
        {
            // The expected results: "cn" gives cn and "us" gives us, "jp" also gives us, and the
            // digits "12" give cn.
            Assert.Equal(expected, Call("GetNation", key));
        }

        [Theory]
        [InlineData("{\"Statue\":true,\"Message\":\"ok\",\"AlreadyActive\":2,\"TotalActive\":5,\"ErrorCode\":11}", true, 2, 5, 11)]
        [InlineData("{\"Statue\":false,\"Message\":\"ok\"}", false, 0, 0, 0)]
        public void HandleJsonReadsPresentFieldsAndZerosAbsentOnes(string json, bool statue, int already, int total, int code)
        {
            // The arguments are the JSON, a null message and three zeroed ints; the out values are
            // read back from this array after the call. The first case fills all of them, while
            // the second leaves the three counts at 0 because their fields are absent.
            object[] args = { json, null, 0, 0, 0 };
            Assert.Equal(statue, Call("HandleJson", args));
            Assert.Equal(new object[] { json, "ok", already, total, code }, args);
        }
    }
}
