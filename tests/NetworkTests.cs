/*
 * Runs the network, ad-path, licence-language, receipt-decoding and text helpers against a local
 * WebServer that each test reaches as its HTTP proxy. ServerTest starts the server on a free port
 * in a field initialiser. Its constructor points both the HTTP_PROXY environment variable and
 * WebRequest.DefaultWebProxy at that port, and Dispose stops the server and puts the saved values
 * back. A test that needs a different reply calls Proxy again with another port, so requests that
 * honour these settings go to whichever listener was named last. Coroutine helpers are stepped to
 * their end by Drain, one engine frame per yield.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Server;
using UnityEngine;
using Xunit;

namespace ArCards.Tests
{
    // Tests that reach the outside hosts: the stand-in server on a free loopback port is the proxy.
    public abstract class ServerTest : EngineTest
    {
        /// <summary>
        /// Port 0 asks for any free port, and Server.Port is read afterwards to build the proxy
        /// address. Against a server made with "us", AdUtils.IsAbroadIP reports true in the first
        /// Fact, while the theory below gets false from a "cn" server.
        /// </summary>
        protected readonly WebServer Server = new WebServer(0, "us");
        /// <summary>
        /// Field initialisers run before the constructor body, so these capture the settings before
        /// Proxy overwrites them, and Dispose can restore the process-wide values for the next
        /// test.
        /// </summary>
        readonly string oldProxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
        readonly IWebProxy oldDefault = WebRequest.DefaultWebProxy;
        /// <summary>
        /// Created on the first Play call and reused by every later call in the same test, so
        /// commands spread over several Play calls act on one running example.
        /// </summary>
        Example.Host host;

        protected ServerTest()
        {
            Proxy(Server.Port);
        }

        /// <summary>
        /// Both settings are process-wide and static, so each call replaces the earlier target. For
        /// example, GetIPReportsWhyItHasNoAddress repoints the proxy from the fixture's server to
        /// its own one-shot listener.
        /// </summary>
        protected static void Proxy(int port)
        {
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        // Player commands through the example; the first call starts it on this test's device.
        protected void Play(params string[] lines)
        {
            host = host ?? new Example.Host(Device);
            foreach (string line in lines)
            {
                host.Execute(line);
            }
        }

        public override void Dispose()
        {
            // The server is stopped before the proxy values are restored. A captured HTTP_PROXY of
            // null makes SetEnvironmentVariable delete the variable instead of setting it.
            Server.Stop();
            Environment.SetEnvironmentVariable("HTTP_PROXY", oldProxy);
            WebRequest.DefaultWebProxy = oldDefault;
            base.Dispose();
        }
    }

    // The network and product helpers.
    public class NetworkTests : ServerTest
    {
        // Steps a coroutine one frame a yield, as a behaviour would run it.
        static void Drain(IEnumerator routine)
        {
            // MoveNext runs the routine up to its next yield, then one frame is advanced so
            // whatever the yielded value waits on can progress. The loop ends only when MoveNext
            // returns false.
            while (routine.MoveNext())
            {
                Engine.Frame();
            }
        }

        [Fact]
        public void IpHelpersReadTheCallerAddressFromTheServer()
        {
            // IP is cleared first, so the assertions see what GetIP wrote and not a value left by
            // an earlier test.
            NetTool.IP = "";
            Drain(NetTool.GetIP());

            // The server sees the request arrive from loopback, so every helper reports 127.0.0.1.
            // AdUtils.ClientIP is read after AdUtils.GetIP has run.
            Assert.Equal("127.0.0.1", NetTool.IP);
            Assert.Equal("127.0.0.1", AdUtils.GetIP());
            Assert.Equal("127.0.0.1", AdUtils.ClientIP);
            Assert.Equal("127.0.0.1", IAPUtils.GetIP());
            Assert.True(AdUtils.IsAbroadIP());
        }

        [Theory]
        [InlineData("timeout")]
        [InlineData("www.error")]
        [InlineData("no.result")]
        public void GetIPReportsWhyItHasNoAddress(string expected)
        {
            if (expected == "timeout")
            {
                // A latency of 11 makes GetIP give up before the reply arrives, and it writes
                // "timeout".
                WWW.HostLatency = 11;
            }
            else if (expected == "www.error")
            {
                Server.Stop();
            }
            else
            {
                // This listener is on another free port and answers one request with a 200 page
                // that holds no address. GetIP reads the page but finds nothing in it, so it
                // writes "no.result".
                TcpListener page = new TcpListener(IPAddress.Loopback, 0);
                page.Start();
                Task.Run(() =>
                {
                    using (TcpClient c = page.AcceptTcpClient())
                    {
                        // Only the request line is read, because the reply is the same whatever
                        // was asked.
                        new StreamReader(c.GetStream()).ReadLine();
                        // Content-Length 13 counts the body: "<p>busy</p>" is 11 bytes plus the
                        // two newlines.
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 13\r\nConnection: close\r\n\r\n<p>busy</p>\n\n");
                        c.GetStream().Write(answer, 0, answer.Length);
                    }
                    // The listener stops after its single reply, so it serves exactly one request.
                    page.Stop();
                });
                // Repoints the proxy away from the fixture's server for this case only; Dispose
                // still restores the captured settings.
                Proxy(((IPEndPoint)page.LocalEndpoint).Port);
            }
            NetTool.IP = "";

            Drain(NetTool.GetIP());

            Assert.Equal(expected, NetTool.IP);
        }

        [Theory]
        [InlineData("cn", false)]
        [InlineData(null, false)]
        public void IsAbroadIPOnlyForAnotherCountryOfAReachableService(string flag, bool abroad)
        {
            // The fixture's "us" server is stopped, so only the server made here, if any, can
            // answer.
            Server.Stop();
            WebServer other = flag != null ? new WebServer(0, flag) : null;
            if (other != null)
            {
                Proxy(other.Port);
            }

            Assert.Equal(abroad, AdUtils.IsAbroadIP());
            // With no reachable service, GetIP gives an empty string and IsAbroadIP is false. With
            // a "cn" server the caller address is found, but IsAbroadIP is still false.
            Assert.Equal(other != null ? "127.0.0.1" : "", AdUtils.GetIP());
            // Stopped here because Dispose stops only the fixture's own Server.
            other?.Stop();
        }

        /// <summary>
        /// The rows show the rules the builders keep. Platforms prefixed t_ read local files (under
        /// cwd, inside the jar, or under the data path), while unprefixed ones use a remote host.
        /// An unknown language such as "xx" falls back to en, and an unknown platform gives "".
        /// GetPath2 serves pc from the android bundle.
        /// </summary>
        [Theory]
        [InlineData("GetPath", "t_pc", "en", null, "file:///{cwd}/Assets/StreamingAssets/ad/pc_ad_en.unity3d")]
        [InlineData("GetPath", "t_android", "xx", null, "jar:file://{data}!/assets/ad/android_ad_en.unity3d")]
        [InlineData("GetPath", "android", "ko", null, "http://updatecloudfront.adhost.example/update/ad/android_ad_ko.unity3d")]
        [InlineData("GetPath", "t_ios", "en", null, "file:///{data}/Raw/ad/ios_ad_en.unity3d")]
        [InlineData("GetPath", "ios", "es", null, "http://updatecloudfront.adhost.example/update/ad/ios_ad_es.unity3d")]
        [InlineData("GetPath", "other", "en", null, "")]
        [InlineData("GetPath2", "ios", "zh", null, "http://updatecdn.adhost.example/update/ad_new/ios_ad_zh.unity3d")]
        [InlineData("GetPath2", "pc", "zh", null, "http://updatecdn.adhost.example/update/ad_new/android_ad_zh.unity3d")]
        [InlineData("GetPath_OLD", "pc", "en", "pzn", "http://updatecloudfront.adhost.example/update/ad_oldpzn/pc_ad_en.unity3d")]
        [InlineData("GetPath_OLD", "android", "en", "pz", "http://updatecloudfront.adhost.example/update/ad/android_ad_en.unity3d")]
        [InlineData("GetPath_OLD", "t_pc", "en", "mp", "file://{cwd}/assetbundles/PC/ad.unity3d")]
        [InlineData("GetPath_NEW", "ios", "en", "mb", "http://updatecloudfront.adhost.example/update/ad_newmb/ios_ad_en.unity3d")]
        [InlineData("GetPath_NEW", "pc", "en", "pzn", "http://updatecloudfront.adhost.example/update/ad_newpzn/pc_ad_en.unity3d")]
        public void AdPathsForEachPlatformAndProduct(string method, string platform, string lang, string product, string expected)
        {
            // The path builders are private statics, so they are reached by reflection with
            // NonPublic | Static. If a builder were renamed or made public, GetMethod would return
            // null and the Invoke below would throw.
            MethodInfo m = typeof(AdUtils).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static);
            // The arguments are platform, bundle name and language, plus a product for the _OLD
            // and _NEW rows. For example, GetPath_OLD with pc and "pzn" selects the ad_oldpzn
            // folder, while android with "pz" keeps the plain ad folder.
            object[] args = product == null ? new object[] { platform, "ad", lang } : new object[] { platform, "ad", lang, product };

            string path = (string)m.Invoke(null, args);

            // {cwd} is written with forward slashes even on Windows, and {data} becomes
            // Application.dataPath, so the expected strings hold on any machine.
            Assert.Equal(expected.Replace("{cwd}", Environment.CurrentDirectory.Replace("\\", "/")).Replace("{data}", Application.dataPath), path);
        }

        [Theory]
        [InlineData("cn", "zh")]
        [InlineData("us", "en")]
        [InlineData("", "ko")]
        public void AdLanguageFollowsTheLicenceCountryElseTheDevice(string country, string lang)
        {
            // The device language is Korean, so an empty licence country falls back to ko. A
            // stored country of cn or us overrides it, giving zh or en.
            Engine.Language = SystemLanguage.Korean;
            PlayerPrefs.SetString(AdUtils.key_language, country);

            Assert.Equal(lang, AdUtils.GetLanguage_ByLic());
        }

        [Fact]
        public void DoryReversesDesMadeWithTheReceiptKeyRule()
        {
            // The key follows the receipt rule: the first four hex characters of the receipt's
            // MD5, then a fixed four-character suffix. The resulting eight bytes serve as both the
            // DES key and the IV.
            string key = IAPUtils.MD5Encrypt("receipt-1").Substring(0, 4) + "Q&@Z";
            byte[] k = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            byte[] plain = Encoding.UTF8.GetBytes("{\"Status\":21002,\"Message\":\"no\"}");
            // DES.Create defaults to CBC mode with PKCS7 padding, so Dory has to decrypt with the
            // same mode and padding to give the JSON back.
            string data = Convert.ToBase64String(DES.Create().CreateEncryptor(k, k).TransformFinalBlock(plain, 0, plain.Length));

            // The lowercase hex MD5 of "abc" pins down the digest format that the key rule takes
            // its four characters from.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", IAPUtils.MD5Encrypt("abc"));
            Assert.Equal("{\"Status\":21002,\"Message\":\"no\"}", IAPUtils.Dory(data, key));
        }

        [Fact]
        public void TextAndProductHelpers()
        {
            ProductManager pm = new ProductManager();
            // The second AddTransition for "a" does not replace the first: TransitionsDict["a"]
            // stays true.
            pm.AddTransition("a", true);
            pm.AddTransition("a", false);

            // Tags are removed, and &amp; and &nbsp; each become a space, so "a&amp;b&nbsp;c" ends
            // as "a b c".
            Assert.Equal("a b c", NetTool.striphtml("<b>a</b>&amp;b<br/>&nbsp;c"));
            Assert.Matches(@"^v\.txt\?t=\d+$", IPManager.Unique("v.txt"));
            // IDs[2] maps to the ocean PDF, and an ID that is not in the list gives an empty
            // string.
            Assert.Equal("matGlobal_ocean.pdf", pm.GetPDF(pm.IDs[2]));
            Assert.Equal("", pm.GetPDF("other"));
            Assert.True(pm.TransitionsDict["a"]);
            Assert.Equal(1.0f, AdUtils.GetCurVersion(AdUtils.product_pzn));
            // The check is repeated under de-DE, where the decimal separator is a comma; the
            // version must still come out as 1.0.
            InCulture("de-DE", () => Assert.Equal(1.0f, AdUtils.GetCurVersion(AdUtils.product_pzn)));
        }
    }
}
