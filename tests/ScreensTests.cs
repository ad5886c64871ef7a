/*
 * Drives the Buy, Shop, Logo and Help scenes through the example Host. Each test registers the
 * scenes, loads one, clicks named objects one frame apart and checks the UI, PlayerPrefs and
 * GlobalVal's shared language state. The Buy tests first clear GlobalVal's static bought and
 * selected arrays and set the current language, so nothing carries over from an earlier test.
 * Timed behaviour is stepped with Engine.Run, and scene changes are read from Log.
 */
using System;
using Example;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ArCards.Tests
{
    public class ScreensTests : EngineTest
    {
        /// <summary>
        /// The frame after loading lets the scene's first-frame setup run before any assertion
        /// reads the UI.
        /// </summary>
        static void Load(string scene)
        {
            Scenes.RegisterAll();
            Engine.LoadScene(scene);
            Engine.Frame();
        }

        static void Click(params string[] names)
        {
            foreach (string name in names)
            {
                // One frame after each click lets the handler's effect (a panel, a scene load)
                // appear before the next name is clicked.
                Host.Click(Host.Get(name));
                Engine.Frame();
            }
        }

        static T Find<T>(string name) where T : Component
        {
            return Host.Get(name).GetComponent<T>();
        }

        static void LoadBuy(Langue lang)
        {
            // Single-argument Array.Clear sets every element to false, so no language starts as
            // bought or selected.
            Array.Clear(GlobalVal.langueDownloaded);
            Array.Clear(GlobalVal.newlangueSelected);
            GlobalVal.SetCurLang(lang);
            Load("Buy");
        }

        // Buy a language, make it current, save the voices and the share setting on Close.
        [Fact]
        public void BuyScreenBuysSelectsAndSaves()
        {
            LoadBuy(Langue.en);
            // With en current and nothing bought, the bought mark for button 3 starts hidden.
            Assert.False(Host.Get("Bought/Button3").activeSelf);

            Click("All/Button3");
            Assert.True(Host.Get("BuyPanel").activeSelf);
            // Yes then OK completes the purchase of button 3. Clicking the now visible
            // Bought/Button3 makes that language current, and the asserts below show it is ko.
            Click("Yes", "OK", "Bought/Button3");
            Assert.False(Find<Button>("All/Button3").enabled);
            Assert.Equal(Langue.ko, GlobalVal.GetCurLang());
            // The top and tip texts switch to the Korean terms as soon as the language changes.
            Assert.Equal("언어 설정", Find<Text>("Top").text);
            Assert.Equal("이 옵션은 끌 수 없습니다", Find<Text>("DisableTip").text);

            // Voices/Button2 stores lan_es as 1 and ShareNo stores "no" under setting. Close saves
            // both and loads Homepage.
            Click("Voices/Button2", "ShareNo", "Close");
            Assert.Equal(1, PlayerPrefs.GetInt("lan_es"));
            Assert.Equal("no", PlayerPrefs.GetString("setting"));
            Assert.Contains("Loaded scene Homepage", Log);
            Assert.Equal("ko", LocalizationManager.CurrentLanguage);

            // A new Host on the same device loads Logo, and 4.5 s later the saved language is
            // still ko. With no WebServer in this fixture, Logo shows its network error in Korean.
            new Host(Device);
            Load("Logo");
            Engine.Run(4.5f);
            Assert.Equal("ko", LocalizationManager.CurrentLanguage);
            Assert.Equal("네트워크 오류입니다. 다시 시도하세요.", Find<Text>("error_text").text);
        }

        // The language comes from the number in the button's name; only BuyingOK stores it as bought.
        [Fact]
        public void BuyingOKMarksTheLanguageOfTheButton()
        {
            LoadBuy(Langue.en);

            // Button9 followed by No leaves zh_TW unbought. Button0 reopens the panel, and zh is
            // marked only after Yes and OK, so index 0 is true and index 9 stays false.
            Click("All/Button9", "No", "All/Button0");
            Assert.False(GlobalVal.GetLangDownloaded(Langue.zh_TW));
            Assert.False(GlobalVal.GetLangDownloaded(Langue.zh));
            Click("Yes", "OK");

            Assert.True(GlobalVal.GetLangDownloaded(Langue.zh));
            Assert.Equal(new[] { true, false }, new[] { GlobalVal.langueDownloaded[0], GlobalVal.langueDownloaded[9] });
            // Only the bought language shows its Chosen mark; Bought/Button9 stays hidden.
            Assert.True(Host.Get("Chosen/Button0").activeSelf);
            Assert.False(Host.Get("Bought/Button9").activeSelf);
        }

        // "No sharing" and the share toggle of the current language turn each other off, both ways.
        [Fact]
        public void ShareTogglesKeepEachOtherOpposite()
        {
            LoadBuy(Langue.en);
            Click("ShareNo");
            Assert.False(Find<Toggle>("ShareEn").isOn);
            Click("ShareEn");
            Assert.False(Find<Toggle>("ShareNo").isOn);

            // Second case: the device language is Chinese, the saved setting is "no" and zh is
            // current.
            Engine.Language = SystemLanguage.Chinese;
            PlayerPrefs.SetString("setting", "no");
            LoadBuy(Langue.zh);
            // ShareNo starts on and the en toggle cannot be used. Clicking ShareNo turns on the
            // current language's toggle, ShareZh.
            Assert.True(Find<Toggle>("ShareNo").isOn);
            Assert.False(Find<Toggle>("ShareEn").interactable);
            Click("ShareNo");
            Assert.True(Find<Toggle>("ShareZh").isOn);
        }

        // The list is sized from the store, the wait picture hides after 60 s, restore brings nothing.
        [Fact]
        public void ShopSizesListWaitsRestoresAndReturns()
        {
            // The restore flag is static singleton state, so it is cleared before loading; the
            // asserts then show that the Restore click sets it.
            PgSingleton<RestoreStateMgr>.Instance.InRestoreState = false;
            Load("Shop");
            // An extra frame passes before the item sizes taken from the store are read.
            Engine.Frame();
            Assert.Equal(new Vector2(900, 70), Find<RectTransform>("mat_land").sizeDelta);
            Assert.Equal(new Vector2(87.5f, 0), Find<RectTransform>("mat_vehicles/Icon").sizeDelta);

            Click("mat_sky/Body/buyButton");
            // At 59.5 s after the buy click the wait picture is still at full scale; one more
            // second, past 60 s, scales it to 0.
            Engine.Run(59.5f);
            Assert.Equal(1, Host.Get("WaitPhoto").transform.localScale.x);
            Engine.Run(1);
            Assert.Equal(0, Host.Get("WaitPhoto").transform.localScale.x);

            Click("Restore");
            Assert.Equal("Please wait...", Find<Text>("RestoreText").text);
            Assert.True(PgSingleton<RestoreStateMgr>.Instance.InRestoreState);
            // Feeds a failed result string by hand. After 1.2 s the restore text shows the network
            // error, and the window closes about a second later.
            ShopManagers.instance.BuyRsult("erweima_jihuoshibai1");
            Engine.Run(1.2f);
            Assert.Equal("Network error. Please try again.", Find<Text>("RestoreText").text);
            Assert.Equal(1, Host.Get("RestoreWindow").transform.localScale.x);
            Engine.Run(1);
            Assert.Equal(0, Host.Get("RestoreWindow").transform.localScale.x);

            // After Rushdata(2), the ocean item shows dayinButton in place of buyButton.
            ShopManagers.instance.Rushdata(2);
            Assert.False(Host.Get("mat_ocean/Body/buyButton").activeSelf);
            Assert.True(Host.Get("mat_ocean/Body/dayinButton").activeSelf);
            Click("Return");
            Assert.Contains("Loaded scene Homepage", Log);
        }

        // Opens on the first page, steps one page, back goes through LoadAr to Homepage.
        [Fact]
        public void HelpStepsAndGoesBack()
        {
            Load("Help");
            // The strip starts at x 1920, and one Right moves it 1280 to the left, to 640.
            Assert.Equal(1920, Host.Get("Pages").transform.localPosition.x);
            Click("Right");
            Assert.Equal(640, Host.Get("Pages").transform.localPosition.x);
            Click("Back");
            // Back passes through LoadAr on its way to Homepage, and half a second covers both
            // loads.
            Engine.Run(0.5f);
            Assert.Contains("Loaded scene LoadAr", Log);
            Assert.Contains("Loaded scene Homepage", Log);
        }

        // At either end the button of that side switches off and the strip stays on the end page.
        [Fact]
        public void HelpButtonsSwitchOffAtBothEnds()
        {
            Load("Help");
            // Three Rights go 1920, 640, -640, -1920, at 1280 a step, so the strip holds four
            // pages and -1920 is the last.
            Click("Right", "Right", "Right");
            Assert.False(Find<Button>("Right").interactable);
            Assert.Equal(-1920, Host.Get("Pages").transform.localPosition.x);
            // The fourth Right at the end leaves the strip in place, so three Lefts bring it back
            // to 1920, where Left turns off.
            Click("Right", "Left", "Left", "Left");
            Assert.True(Find<Button>("Right").interactable);
            Assert.False(Find<Button>("Left").interactable);
            Assert.Equal(1920, Host.Get("Pages").transform.localPosition.x);
        }
    }
}
