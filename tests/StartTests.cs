/*
 * Plays the app's start through the example host against the local WebServer. The tests cover Logo
 * and its storage check, the Ad screen before and after an ad bundle is cached, the downloader's
 * PlayerPrefs keys and cache files, and the device blacklist fetched behind Homepage. The
 * constructor resets the static ProductManager address and the EveryPlayBlackListManager flags,
 * list and model, because static values outlive a test. Assertions read scene names, UI text and
 * sprites, PlayerPrefs, files under Device, and how often a line occurs in Log.
 */
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ArCards.Tests
{
    // The start: splash, ad screen, ad update and recording blacklist, with the stand-in server.
    public class StartTests : ServerTest
    {
        public StartTests()
        {
            // These statics go back to a first-run state, so each test's blacklist and address
            // steps start from scratch.
            PgSingleton<ProductManager>.Instance.IPAddress = "";
            EveryPlayBlackListManager.CanSendRequest = true;
            EveryPlayBlackListManager.InitOver = false;
            EveryPlayBlackListManager.EveryPlayDeviceBlackList.Clear();
            EveryPlayBlackListManager.deviceModel = null;
        }

        static string Scene { get { return Application.loadedLevelName; } }

        static string Text(string name)
        {
            return Example.Host.Get(name).GetComponent<Text>().text;
        }

        static string SpriteOf(string name)
        {
            Sprite s = Example.Host.Get(name).GetComponent<Image>().sprite;
            return s != null ? s.name : null;
        }

        int Count(string text)
        {
            // The text is escaped so dots and brackets match literally. The count covers the whole
            // log, which shows whether a step ran once or again.
            return Regex.Matches(Log, Regex.Escape(text)).Count;
        }

        [Fact]
        public void LogoChecksStorageAndLoadsHomepageAfterTheSplash()
        {
            // At 3.9 s Logo still shows after storage was granted. By 4.1 s Homepage has loaded,
            // so the splash ends between the two.
            Play("scene Logo", "wait 3.9");
            Assert.Equal("Logo", Scene);
            Assert.Contains("checkWriteExternal -> granted", Log);

            Play("wait 0.2");
            Assert.Equal("Homepage", Scene);

            Play("scene Movie");
            Assert.Equal("Homepage", Scene);
            // LoadQR moves on to CheckQRCode within 0.04 s.
            Play("scene LoadQR");
            Assert.Equal("LoadQR", Scene);
            Play("wait 0.04");
            Assert.Equal("CheckQRCode", Scene);
        }

        [Fact]
        public void AdFallsThroughWithoutBundleThenShowsTheDownloadedAd()
        {
            // With no ad bundle cached, the loader writes the file error to AdDebug, shows no
            // image and offers a Learn more button.
            Play("scene Ad", "wait 0.5");
            Assert.Contains("Couldn't open file", Text("AdDebug"));
            Assert.Null(SpriteOf("AdImage"));
            Assert.True(Example.Host.Get("AdButton").activeSelf);
            Assert.Equal("Learn more", Text("AdButtonText"));

            // By 3.7 s Homepage has loaded, and the ProductManager address holds the caller IP
            // reported by the server, after the constructor cleared it.
            Play("wait 3.2");
            Assert.Equal("Homepage", Scene);
            Assert.Equal("127.0.0.1", PgSingleton<ProductManager>.Instance.IPAddress);

            // The second visit finds the bundle fetched during the first. It shows the ad and
            // button sprites and Update now, and the click opens the update page.
            Play("scene Ad", "wait 0.5", "click AdButton");
            Assert.Equal("ad", SpriteOf("AdImage"));
            Assert.Equal("button", SpriteOf("AdButton"));
            Assert.Equal("Update now", Text("AdButtonText"));
            Assert.Contains("Application.OpenURL: http://www.adhost.example/update", Log);
            Play("wait 3");
            Assert.Equal("Homepage", Scene);
        }

        /// <summary>
        /// Fields are tab-separated. With two fields the second is the URL and the button keeps
        /// Learn more; with six, the fifth and sixth replace the URL and the button text.
        /// </summary>
        [Theory]
        [InlineData("5\thttp://a", "http://a", "Learn more")]
        [InlineData("5\thttp://a\tA\t1.0\thttp://b\tB", "http://b", "B")]
        public void AdVersionFieldsSetUrlAndButtonText(string fields, string url, string button)
        {
            // Builds a cached version bundle by hand: a zip whose folder is the bundle file name
            // and whose file is named after the version, 0 here. The downloader test below saves
            // version 2 the same way.
            string dir = Path.Combine(Device, "UnityCache", "android_version_en.unity3d");
            Directory.CreateDirectory(dir);
            using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "0"), ZipArchiveMode.Create))
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("version.txt").Open()))
            {
                w.Write(fields);
            }

            Play("scene Ad", "wait 0.5", "click AdButton");

            Assert.Equal(button, Text("AdButtonText"));
            // \r is removed so the match holds with either line ending. The trailing \n stops a
            // longer URL from matching on its prefix.
            Assert.Contains("Application.OpenURL: " + url + "\n", Log.Replace("\r", ""));
        }

        [Fact]
        public void OlderAdLoaderFallsBackToTheLanguageSpriteAndDownloaderUsesItsOwnKeys()
        {
            // Play with no commands only creates the host, so the screen built below runs on this
            // test's device.
            Play();
            AdLoader ad = null;
            // Builds an ad screen by hand. The older AdLoader is wired to its image, button, texts
            // and the zh and en sprites, and a Downloader sits under Keep.
            Engine.Build(() =>
            {
                Transform canvas = Kit.Add<Canvas>("Canvas").transform;
                ad = Kit.Image("AdImage", canvas).gameObject.AddComponent<AdLoader>();
                ad.image = ad.GetComponent<Image>();
                ad.button = Kit.Button("AdButton", canvas, ad.Open);
                ad.button_image = ad.button.GetComponent<Image>();
                ad.button_text = Kit.Text("AdButtonText", ad.button.transform);
                ad.text = Kit.Text("AdDebug", canvas);
                ad.zh_sprite = Kit.Sprite("zh");
                ad.en_sprite = Kit.Sprite("en");
                Transform keep = Kit.Go("Keep").transform;
                Kit.Add<Downloader>("Downloader", keep).text = Kit.Text("DownloadDebug", keep);
            });

            Engine.Run(0.5f);
            // With no bundle, the image falls back to the en sprite.
            Assert.Equal("en", SpriteOf("AdImage"));
            Engine.Run(3.2f);

            Assert.Equal("Homepage", Scene);
            // This loader writes key_latest and key_version, not the _pzn keys that the Downloader
            // tests read, and it logs the ad_new android path.
            Assert.Equal(1, PlayerPrefs.GetInt(AdUtils.key_latest));
            Assert.Equal(2, PlayerPrefs.GetInt(AdUtils.key_version));
            Assert.Contains("@ path = http://updatecloudfront.adhost.example/update/ad_new/android_ad_en.unity3d", Log);
        }

        [Fact]
        public void DownloaderSavesTheServerAdOnLanAndSkipsTheSameVersion()
        {
            // On the first visit the downloader records latest 1 against server version 2 and
            // saves the bundle as file 2.
            Play("scene Ad", "wait 4");
            Assert.NotNull(GameObject.Find("Downloader"));
            Assert.Equal(1, PlayerPrefs.GetInt(AdUtils.key_latest_pzn));
            Assert.Equal(2, PlayerPrefs.GetInt(AdUtils.key_version_pzn));
            Assert.True(File.Exists(Path.Combine(Device, "UnityCache", "android_ad_en.unity3d", "2")));

            // The second visit raises latest to 2 but finds version 2 already saved, so
            // "Downloaded completed." appears only once in the whole log.
            Play("scene Ad", "wait 4");
            Assert.Equal(2, PlayerPrefs.GetInt(AdUtils.key_latest_pzn));
            Assert.Equal(2, PlayerPrefs.GetInt(AdUtils.key_version_pzn));
            Assert.Equal(1, Count("Downloaded completed."));
        }

        [Fact]
        public void DownloaderChangesNothingOnCarrierData()
        {
            // On carrier data the downloader writes no key and creates no cache folder.
            Play("net carrier", "scene Ad", "wait 4");

            Assert.False(PlayerPrefs.HasKey(AdUtils.key_latest_pzn));
            Assert.False(Directory.Exists(Path.Combine(Device, "UnityCache")));
        }

        [Fact]
        public void BlacklistIsDownloadedThenReusedAndHomepageHidesItsMask()
        {
            // The first Homepage visit downloads the list, saves it under files/EveryConfig and
            // hides the mask. A device model on the list is then reported as unsupported.
            Play("scene Homepage", "wait 0.5");
            Assert.True(EveryPlayBlackListManager.InitOver);
            Assert.Equal(new[] { "Old Phone X1", "Old Tablet T7" }, EveryPlayBlackListManager.EveryPlayDeviceBlackList);
            Assert.True(File.Exists(Path.Combine(Device, "files", "EveryConfig", "everyPlayBlackList.txt")));
            Assert.False(Object.FindObjectOfType<Homepage_UGUI>().mask.activeSelf);
            Engine.DeviceModel = "Old Tablet T7";
            Assert.False(EveryPlayBlackListManager.DeviceIsSupportInEveryplay());

            // Resetting the two flags forces a second init, but it reuses the saved list: the
            // download step appears once in the log.
            EveryPlayBlackListManager.CanSendRequest = true;
            EveryPlayBlackListManager.InitOver = false;
            Play("scene Homepage", "wait 0.5");
            Assert.True(EveryPlayBlackListManager.InitOver);
            Assert.Equal(1, Count("DownLoadEveryDetailFromNet"));
        }

        [Fact]
        public void BlacklistRefetchesAMissingListAndEndsInitWithoutServer()
        {
            // Only the version file is written, with no list beside it, so init fetches the list
            // again and finds two devices.
            Directory.CreateDirectory(Path.Combine(Device, "files", "EveryConfig"));
            File.WriteAllText(Path.Combine(Device, "files", "EveryConfig", "everyPlayVersion.txt"), "{\"everyplayblackListVersion\": 2}");
            Play("scene Homepage", "wait 0.5");
            Assert.Equal(2, EveryPlayBlackListManager.EveryPlayDeviceBlackList.Count);

            // With the server stopped, init still finishes and an error line is logged.
            Server.Stop();
            EveryPlayBlackListManager.CanSendRequest = true;
            EveryPlayBlackListManager.InitOver = false;
            Play("scene Homepage", "wait 0.5");
            Assert.True(EveryPlayBlackListManager.InitOver);
            Assert.Contains("error:", Log);
        }
    }
}
