/*
 * Static helpers for an in-app purchase check: reading the device's public IP from a JSON service,
 * hashing text to lowercase hex MD5, DES-decrypting Base64 text, and verifying a receipt online.
 * OnlineVerify ties the others together. It sends the receipt to a server, builds a key from the
 * receipt's MD5 digest, decrypts the response's Data field with Dory and accepts only Status 0.
 * Network, parse and decrypt failures are logged and become an empty string or false instead of
 * propagating.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
public static class IAPUtils
{
    /// <summary>
    /// Blocks the caller for up to 5 seconds; any exception, including unreadable JSON, is logged
    /// and leaves the empty string as the result.
    /// </summary>
    public static string GetIP()
    {
        string result = String.Empty;
        try
        {
            //获取本地IP
            string url = "http://login.sample-vendor.example:8889/get_ipinfo.do";
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            //设置超时时间
            webRequest.Timeout = 5000;
            using HttpWebResponse httpWebResponse = (HttpWebResponse)webRequest.GetResponse();
            using Stream stream = httpWebResponse.GetResponseStream();
            using StreamReader streamReader = new StreamReader(stream);
            string responseFromServer = streamReader.ReadToEnd();
            Debug.Log("dev: read ip information from server, output = " + responseFromServer);
            JsonData jsonObj = JsonMapper.ToObject(responseFromServer);
            if (jsonObj != null)
            {
                //获取ip
                result = jsonObj["SrcIp"].ToString();
            }
        }
        catch (Exception exp)
        {
            Debug.Log("dev: 获取ip失败，原因 = " + exp.Message);
        }

        return result;
    }


    /// <summary>
    /// The hashed bytes come from Encoding.Default, so a server comparing digests must encode the
    /// text the same way.
    /// </summary>
    public static string MD5Encrypt(string pToEncrypt)
    {
        string result = string.Empty;
        //创建 MD5 对象
        MD5 md = new MD5CryptoServiceProvider();

        byte[] s = md.ComputeHash(Encoding.Default.GetBytes(pToEncrypt));//以字节数组的形式返回 MD5 哈希值
        md.Clear();
        for (int i = 0; i < s.Length; i++)
        {
            // Each byte becomes uppercase hex padded to two digits, e.g. 0x0A gives "A", then
            // "0A"; lowercased afterwards, a 16-byte digest yields 32 lowercase characters.
            result += s[i].ToString("X").PadLeft(2, '0');
        }
        return result.ToLowerInvariant();//返回一个小写的字符串
    }
    /// <summary>
    /// dory解密
    /// </summary>
    public static string Dory(string data, string key)
    {
        // DES needs an 8-byte key, so key must have at least 8 characters and the first 8 must
        // each be one UTF-8 byte; later characters are ignored.
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key.Substring(0, 8));
        // The same 8 bytes also serve as the initialization vector, so the server must encrypt
        // with key and IV equal.
        byte[] Vector8 = keyArray;

        DESCryptoServiceProvider rDel = new DESCryptoServiceProvider();
        rDel.Padding = PaddingMode.PKCS7;
        MemoryStream mStream = new MemoryStream();
        byte[] toEncryptArray = Convert.FromBase64String(data);
        CryptoStream cStream = new CryptoStream(mStream, rDel.CreateDecryptor(keyArray, Vector8), CryptoStreamMode.Write);
        cStream.Write(toEncryptArray, 0, toEncryptArray.Length);
        // Removing the PKCS7 padding happens here; a wrong key usually throws
        // CryptographicException, which OnlineVerify catches.
        cStream.FlushFinalBlock();
        data = System.Text.UTF8Encoding.UTF8.GetString(mStream.ToArray());

        return data;
    }


    private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        // Accepts a certificate only when chain and name checks reported no errors.
        return errors == SslPolicyErrors.None;
    }

    public static bool OnlineVerify(string id, byte[] receipt)
    {
        string url = "https://iap.sample-vendor.example:8082";

        var deviceID = AdUtils.GetDeviceID();
        var ip = PgSingleton<ProductManager>.Instance.IPAddress;
        var volume = "1";
        string strReceipt = System.Text.UTF8Encoding.UTF8.GetString(receipt);
        string projectName = "mat";
        string bundleID = "groundmat";
        // The receipt is placed last so the log line below can cut the URL just before it.
        url += string.Format("/iap_check.do?did={0}&ip={1}&pname={2}&volumecount={3}&bundleid={4}&receipt={5}", deviceID, ip, projectName, volume, bundleID, strReceipt);
        Debug.Log("dev: online verify url = " + url.Substring(0, url.IndexOf("&receipt=")));
        bool pass = false;

        // This setting is process-wide and stays in effect for every later HTTPS request, not just
        // this one.
        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
        try
        {

            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            // Up to 20 seconds on the calling thread.
            webRequest.Timeout = 20000;

            HttpWebResponse httpWebResponse = (HttpWebResponse)webRequest.GetResponse();
            Stream stream = httpWebResponse.GetResponseStream();
            StreamReader streamReader = new StreamReader(stream);
            string responseFromServer = streamReader.ReadToEnd();
            Debug.Log("dev: responseFromServer=" + responseFromServer);

            JsonData jsonObj = JsonMapper.ToObject(responseFromServer);
            if (jsonObj != null)
            {
                string data = jsonObj["Data"].ToString();
                string mdstr = MD5Encrypt(strReceipt);
                // First 4 hex digits of the digest plus 4 fixed characters give exactly the 8
                // characters Dory uses, e.g. a digest starting "9e10" yields "9e10" followed by
                // the suffix.
                string key = mdstr.Substring(0, 4) + "Q&@Z";
                data = Dory(data, key);

                JsonData resultData = JsonMapper.ToObject(data);
                // A missing or non-numeric Status throws and ends in the catch, returning false.
                int status = Convert.ToInt32(resultData["Status"].ToString());
                string msg = resultData["Message"].ToString();
                string vol = resultData["Volume"].ToString();

                Debug.Log("status = " + status + "msg = " + msg + "vol =" + vol);
                // Only status 0 sets pass; every other code is just logged.
                switch (status)
                {
                    case 20009: //過期
                        Debug.Log(msg);
                        break;
                    case 21002:
                        Debug.Log(msg);
                        break;
                    case 0: // 表示需被檢查/已啟用/通過驗證
                        Debug.Log("dev: verify pass");
                        Debug.Log(msg);
                        pass = true;
                        break;
                    default:
                        Debug.Log("dev: status id = " + status + " msg = " + msg);
                        break;
                }
            }
        }
        catch (Exception exp)
        {
            Debug.Log("dev: exception throw in online receipt verify, due to " + exp.Message);
            pass = false;
        }
        return pass;
    }
}
