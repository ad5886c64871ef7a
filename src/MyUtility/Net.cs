/*
 * Sends a form-encoded POST with browser-like headers and returns the response body as a string,
 * decoding gzip when the server reports it. Any exception, including timeouts and the WebException
 * that GetResponse throws for error statuses, is logged and turned into an empty string. Callers
 * therefore cannot tell a failure from an empty reply.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

namespace MyUtility
{
    public static class Net
    {
        /// <summary>
        /// 证书验证.
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a server certificate only when the platform reports no policy errors.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// 向Url地址发送Post数据
        /// </summary>
        /// <param name="url">发送地址</param>
        /// <param name="param">发送数据</param>
        /// <returns>返回数据</returns>
        public static string ActivationHttpPost(String url, String param)
        {
            Debug.Log("============================= " + url);
            Debug.Log("============================= " + param);
            // ServicePointManager is process-wide, so this callback applies to every later HTTPS
            // request made through it, not only to this one.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                // In milliseconds, so 15 seconds.
                request.Timeout = 15000;
                // A new container is made on each call, so no cookies carry over between requests.
                request.CookieContainer = new CookieContainer();
                CookieContainer cookieContainer = request.CookieContainer;
                request.Referer = url;
                request.Accept = "Accept:text/html,application/xhtml+xml,application/xml;q=0.9,*;q=0.8";
                request.Headers["Accept-Language"] = "zh-CN,zh;q=0.";
                request.Headers["Accept-Charset"] = "GBK,utf-8;q=0.7,*;q=0.3";
                request.UserAgent = "User-Agent:Mozilla/5.0 (Windows NT 5.1) AppleWebKit/535.1 (KHTML, like Gecko) Chrome/14.0.835.202 Safari/535.1";
                request.KeepAlive = true;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";
                // A null proxy sends the request directly, bypassing any system proxy.
                request.Proxy = null;
                Encoding encoding = Encoding.UTF8;
                byte[] buffer = encoding.GetBytes(param);
                // The length is the UTF-8 byte count, not the character count; a Chinese character
                // takes three bytes.
                request.ContentLength = buffer.LongLength;

                Stream stream = request.GetRequestStream();
                stream.Write(buffer, 0, buffer.Length);

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                stream = response.GetResponseStream();
                // The header match is case-insensitive and also catches values that list gzip
                // among other encodings.
                if (!string.IsNullOrEmpty(response.Headers["Content-Encoding"]) && response.Headers["Content-Encoding"].ToLower().Contains("gzip"))
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                StreamReader streamReader = new StreamReader(stream, encoding);
                string retString = streamReader.ReadToEnd();
                streamReader.Close();
                stream.Close();
                Debug.Log("ActivationHttpPost Result =" + retString);
                return retString;
            }
            catch (Exception e)
            {
                Debug.Log("error:" + e.Message);
                return string.Empty;
            }
        }
    }

}
