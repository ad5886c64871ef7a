/*
 * Tests the screenshot and video buttons of the tool panel in the activated land world. The
 * constructor activates land and runs a host script that opens the world, finds a card and opens
 * the tool panel, so each test starts at that point. Picture and video files land under the
 * phone's storage paths. The list of files there is taken before anything runs, and Dispose
 * deletes only the files added after it, plus the storage folder if it did not exist before. Tests
 * read the tip text and button interactability to follow the panel's states.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ArCards.Tests
{
    // The screenshot and the video, clicked in the activated land world with a model shown.
    public class CaptureTests : HostTest
    {
        const string Sd = "/mnt/sdcard";
        /// <summary>
        /// Recorded before any test runs, so Dispose removes the folder only when the test created
        /// it.
        /// </summary>
        readonly bool hadSd = Directory.Exists(Sd);
        /// <summary>
        /// A field initializer runs before the constructor body, so this list is taken before the
        /// setup script and the test can add files.
        /// </summary>
        readonly string[] before = Videos();

        public CaptureTests()
        {
            ActivateUtils.ActivateScene(SceneType.land);
            // The script loads Homepage, enters land, finds the xingxing card and opens the tool
            // panel, with waits so each step settles before the next.
            Run("scene Homepage", "wait 1", "click land", "wait 1", "found xingxing", "wait 1", "click BtnTool", "wait 0.5");
        }

        // SaveVideo writes to the phone's DCIM path: drop what the test made there.
        public override void Dispose()
        {
            // Except drops every file that existed before, so only the files this test made are
            // deleted.
            foreach (string f in Videos().Except(before))
            {
                File.Delete(f);
            }
            if (!hadSd && Directory.Exists(Sd))
            {
                Directory.Delete(Sd, true);
            }
            base.Dispose();
        }

        static string[] Videos()
        {
            // A missing folder gives an empty array, so Except and Assert.Empty still work.
            return Directory.Exists(Sd) ? Directory.GetFiles(Sd, "*", SearchOption.AllDirectories) : new string[0];
        }

        static GameObject Get(string name)
        {
            return Example.Host.Get(name);
        }

        static string Tip { get { return Get("TipText").GetComponent<Text>().text; } }

        static bool Usable(string name)
        {
            return Get(name).GetComponent<Button>().interactable;
        }

        [Fact]
        public void ScreenshotMakesHalfSizePictureAndSavesItToAlbum()
        {
            Color32[] px = new Color32[1920 * 1080];
            for (int i = 0; i < px.Length; i++)
            {
                // Red holds the column and green the row, both cut to a byte, so they wrap at 256.
                // This lets a pixel of the picture be traced back to the source pixel it came
                // from.
                px[i] = new Color32((byte)(i % 1920), (byte)(i / 1920), 0, 255);
            }
            Texture2D.HostScreen = new Texture2D(1920, 1080);
            Texture2D.HostScreen.SetPixels32(px);
            Run("click BtnScreenshot", "wait 0.5");
            Texture2D share = (Texture2D)Example.Kit.Get(Get("VideoControll").GetComponent<VideoControll>(), "sharePicture");
            Assert.Equal(new[] { 960, 540 }, new[] { share.width, share.height });
            // Pixel 961 of the 960-wide picture is column 1 of row 1, and it holds (2, 2), which
            // is source column 2 of row 2. The picture therefore takes every second source pixel.
            Assert.Equal(new Color32(2, 2, 0, 255), share.GetPixels32()[960 + 1]);
            // The last pixel is column 959 of row 539, which maps to source column 1918 and row
            // 1078. These wrap to 1918 - 1792 = 126 and 1078 - 1024 = 54.
            Assert.Equal(new Color32(126, 54, 0, 255), share.GetPixels32()[960 * 540 - 1]);
            Assert.True(Get("ConfirmPanel").activeSelf);
            Assert.Equal("Save to your phone?", Tip);
            Run("click BtnSave", "wait 0.5");
            // Exactly one groundmat picture must appear under the device's DCIM folder.
            Assert.Single(Directory.GetFiles(Path.Combine(Device, "DCIM"), "groundmat_*.png", SearchOption.AllDirectories));
            Assert.Equal("Saved to the album", Tip);
            Assert.True(Usable("BtnRecord"));
        }

        [Fact]
        public void VideoCountsDownRecordsFifteenSecondsAndSavesToDcim()
        {
            // The countdown sprites are read at 0.1 s, 1.1 s and 1.7 s after the click.
            Run("click BtnRecord", "wait 0.1");
            string[] seen = { Get("Countdown").GetComponent<Image>().sprite.name, null, null };
            Run("wait 1");
            seen[1] = Get("Countdown").GetComponent<Image>().sprite.name;
            Run("wait 0.6");
            seen[2] = Get("Countdown").GetComponent<Image>().sprite.name;
            Assert.Equal(new[] { "countdown3", "countdown2", "countdown1" }, seen);
            Run("wait 9.1");
            Assert.False(Get("Countdown").activeSelf);
            // At 10.8 s the bar must be half full, within 0.02. That is 7.2 to 7.8 s into the
            // 15-second recording, so recording began about 3 s after the click.
            Assert.Equal(0.5f, Get("Progress").GetComponent<Scrollbar>().size, 0.02f);
            // Back stays disabled while recording runs.
            Assert.False(Usable("BtnBack"));
            // At 19.3 s the 15 seconds have passed, so recording must have stopped and the save
            // question must be showing.
            Run("wait 8.5");
            Assert.Contains("Everyplay stop recording", Log);
            Assert.False(Get("Progress").activeSelf);
            Assert.True(Get("ConfirmPanel").activeSelf);
            Run("click BtnSave", "wait 1.5");
            string[] made = Videos().Except(before).ToArray();
            // Exactly one new file is expected. Its name is popupzoo- followed by six two-digit
            // groups, and it ends in .mp4 under DCIM or DCIM/Camera.
            Assert.Matches(@"/DCIM/(Camera/)?popupzoo-\d\d-\d\d-\d\d_\d\d-\d\d-\d\d\.mp4$", Assert.Single(made));
            Assert.Equal("Video saved to your phone", Tip);
            Assert.True(Usable("BtnBack"));
        }

        [Fact]
        public void CancelSavesNeitherPictureNorVideo()
        {
            Run("click BtnScreenshot", "wait 0.5", "click BtnCancel", "wait 0.5");
            Assert.Contains("ScreenshotManager: not saved", Log);
            Assert.False(Directory.Exists(Path.Combine(Device, "DCIM")));
            Assert.False(Get("ConfirmPanel").activeSelf);
            // Cancelled as soon as the 15 s recording asks, the question does not come back.
            Run("click BtnRecord", "wait 18.95");
            Assert.True(Get("ConfirmPanel").activeSelf);
            // Waiting 2 s after Cancel checks that the question does not reopen and no video is
            // written.
            Run("click BtnCancel", "wait 2");
            Assert.False(Get("ConfirmPanel").activeSelf);
            Assert.Empty(Videos().Except(before));
            Assert.True(Usable("BtnRecord") && Usable("BtnScreenshot") && Usable("BtnBack"));
        }

        // Leaving mid-recording, the rest of the program calls EndRecordOutSide: stopped, no save question.
        [Fact]
        public void LeavingMidRecordingStopsItWithoutSaveQuestion()
        {
            Run("click BtnRecord", "wait 5");
            // The call is made 5 s after the click, so it comes after the countdown, while the
            // recording runs.
            Get("VideoControll").GetComponent<VideoControll>().EndRecordOutSide();
            Run("wait 0.5");
            Assert.Contains("Everyplay stop recording", Log);
            Assert.False(Get("Progress").activeSelf);
            // NotEqual is used because the tip may hold other text, as long as it is not the save
            // question.
            Assert.NotEqual("Save to your phone?", Tip);
        }

        [Fact]
        public void UnsupportedDeviceShowsTipAndGivesButtonsBack()
        {
            // "recording off" makes the device unable to record before the button is clicked.
            Run("recording off", "click BtnRecord", "wait 0.5");
            Assert.Equal("This device cannot record video", Tip);
            Assert.False(Get("Countdown").activeSelf || Get("BtnSave").activeInHierarchy);
            Assert.True(Usable("BtnRecord") && Usable("BtnScreenshot"));
            // Four more seconds pass the length of a countdown, so recording never starts.
            Run("wait 4");
            Assert.DoesNotContain("Everyplay start recording", Log);
        }
    }
}
