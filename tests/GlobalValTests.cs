/*
 * These tests check that GlobalVal reads ui.xml into its static language, text, audio, roar,
 * rotation and try tables, keeps language and audio choices in PlayerPrefs, and that EnumTool
 * converts names to enums and back. GlobalVal's state is static and outlives each engine reset, so
 * each test clears the flag and lists it depends on before calling into it. ReadXml only reads
 * when breadxml is false; the tests set the flag back themselves.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace ArCards.Tests
{
    public class GlobalValTests : EngineTest
    {
        // The shipped ui.xml gives the languages and the texts the screens show.
        [Fact]
        public void ReadXmlReadsShippedLanguagesAndTexts()
        {
            // With breadxml false ReadXml reads again, and the cleared lists mean the asserts see
            // only this read.
            GlobalVal.breadxml = false;
            GlobalVal.alllanguage.Clear();
            GlobalVal.dicuitext.Clear();

            GlobalVal.ReadXml();

            // The languages come back in the order the shipped file lists them.
            Assert.Equal(new[] { "zh", "en", "es", "ko" }, GlobalVal.alllanguage);
            foreach (string id in new[] { "5", "6", "7", "9", "10", "23", "24", "25", "26", "27" })
            {
                // Each listed text id carries one entry per language, four in all.
                Assert.Equal(4, GlobalVal.dicuitext[id].Count);
            }
            Assert.Contains("www.obnotra.com", GlobalVal.dicuitext["23"]["en"]);
        }

        // Every section of a ui.xml is read once; CheckifTry answers from its try list.
        [Fact]
        public void ReadXmlReadsEverySectionOnce()
        {
            // Points ReadXml at the test data folder, whose ui.xml differs from the shipped one
            // (zh and ja only).
            Engine.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Data", "Resources");
            GlobalVal.breadxml = false;
            GlobalVal.alllanguage.Clear();
            GlobalVal.tryanimal.Clear();

            // The first read runs under de-DE, where a comma is the decimal separator; 90.5 for
            // the owl still parses as 90.5, so rotations do not depend on the device culture.
            InCulture("de-DE", GlobalVal.ReadXml);
            // The second call finds breadxml set and adds nothing, which is why lion keeps two
            // audio paths and the try list holds one name.
            GlobalVal.ReadXml();

            Assert.Equal("Audio/en/land/lion", GlobalVal.dicaudio_path["lion"]["en"]);
            Assert.Equal(2, GlobalVal.dicaudio_path["lion"].Count);
            Assert.Equal("Help: <color=#ff0000>www.obnotra.com</color>", GlobalVal.dicuitext["23"]["en"]);
            Assert.Equal(new[] { "zh", "ja" }, GlobalVal.alllanguage);
            Assert.Equal("Roar/lion", GlobalVal.dicroar_path["lion"]);
            Assert.Equal(180f, GlobalVal.dicroation["eagle"]);
            Assert.Equal(90.5f, GlobalVal.dicroation["owl"]);
            Assert.True(GlobalVal.CheckifTry("lion"));
            Assert.False(GlobalVal.CheckifTry("eagle"));
            Assert.Single(GlobalVal.tryanimal);
            // Resets the flag and lists so the next ReadXml starts empty instead of seeing this
            // test's data.
            GlobalVal.breadxml = false;
            GlobalVal.alllanguage.Clear();
            GlobalVal.tryanimal.Clear();
        }

        // A language flag is kept under its name; clearing it by enum also forgets it as current.
        [Fact]
        public void LanguagePrefsKeepFlagsAndCurrentLanguage()
        {
            GlobalVal.SetLangPrefs(Langue.es, true);
            GlobalVal.SetCurLang(Langue.es);
            Assert.True(GlobalVal.GetLangDownloaded("es"));
            Assert.Equal(Langue.es, GlobalVal.GetCurLang());

            // Clearing es by enum also resets the current language to none, with an empty name.
            GlobalVal.SetLangPrefs(Langue.es, false);
            Assert.False(GlobalVal.GetLangDownloaded(Langue.es));
            Assert.Equal(Langue.none, GlobalVal.GetCurLang());
            Assert.Equal(string.Empty, GlobalVal.GetCurLangName());

            GlobalVal.SetLangPrefs("fr", true);
            GlobalVal.SetCurLang("fr");
            Assert.True(GlobalVal.GetLangDownloaded(Langue.fr));
            // Clearing by string drops only the flag; fr stays current.
            GlobalVal.SetLangPrefs("fr", false);
            Assert.False(GlobalVal.GetLangDownloaded("fr"));
            Assert.Equal("fr", GlobalVal.GetCurLangName());
            // Clearing a language that is not current leaves the current one alone.
            GlobalVal.SetLangPrefs(Langue.en, false);
            Assert.Equal(Langue.fr, GlobalVal.GetCurLang());

            // A stored 2 does not count as downloaded.
            PlayerPrefs.SetInt("ko", 2);
            Assert.False(GlobalVal.GetLangDownloaded(Langue.ko));

            GlobalVal.SetLangPrefs(Langue.ja, true);
            GlobalVal.langueDownloaded[(int)Langue.ja] = true;
            // ClearLangDownloaded empties only the in-memory array; the flag in PlayerPrefs still
            // reads true for ja.
            GlobalVal.ClearLangDownloaded();
            Assert.DoesNotContain(true, GlobalVal.langueDownloaded);
            Assert.True(GlobalVal.GetLangDownloaded(Langue.ja));
        }

        // Audio languages are one '+' joined preference: added once, every copy removed.
        [Fact]
        public void AudioLanguagesJoinWithPlus()
        {
            // Removing from an empty preference stores nothing, so GetAudioLang still gives null.
            GlobalVal.RemoveAudioLang("en");
            Assert.Null(GlobalVal.GetAudioLang());

            GlobalVal.AddAudioLang("en");
            GlobalVal.AddAudioLang("ja");
            // A second en is not added again.
            GlobalVal.AddAudioLang("en");
            Assert.Equal("en+ja", PlayerPrefs.GetString("AudioLang"));

            GlobalVal.SetAudioLang(new[] { "en", "ja", "en" });
            // SetAudioLang keeps the duplicate en, and one remove drops both copies.
            GlobalVal.RemoveAudioLang("en");
            Assert.Equal(new[] { "ja" }, GlobalVal.GetAudioLang());
            GlobalVal.RemoveAudioLang("ja");
            // With the last language removed the preference is an empty string, which reads back
            // as one empty entry, not null.
            Assert.Equal(new[] { "" }, GlobalVal.GetAudioLang());

            GlobalVal.SetAudioLang(new string[0]);
            Assert.Equal("", PlayerPrefs.GetString("AudioLang"));
        }

        // EnumTool names and parses Langue and any enum; valid names are the 11 members.
        [Fact]
        public void EnumToolConvertsAndChecksNames()
        {
            Assert.Equal("zh_TW", EnumTool.EnumtoString(Langue.zh_TW));
            Assert.Equal("sky", EnumTool.EnumtoString(SceneType.sky));
            Assert.Equal(Langue.ko, EnumTool.StringtoEnum("ko"));
            Assert.Equal(SceneType.ocean, EnumTool.StringtoEnum<SceneType>("ocean"));
            // An unknown name throws ArgumentException instead of giving a default.
            Assert.Throws<ArgumentException>(() => EnumTool.StringtoEnum("pt"));

            Assert.True(EnumTool.CheckLangnameValid("zh"));
            Assert.True(EnumTool.CheckLangnameValid("none"));
            // The check is case-sensitive, and none counts as a valid name.
            Assert.False(EnumTool.CheckLangnameValid("ZH"));
            Assert.False(EnumTool.CheckLangnameValid("pt"));
        }
    }
}
