// Stand-in for Unity's WWW, Caching and AssetBundle: http:// through the machine's proxy (a delay the host may set), file://, jar:file://ARCHIVE!/ENTRY, a version cache under the device folder, bundles as zips.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();

        byte[] data;
        string err;
        AssetBundle bundle;
        bool bundleRead;
        readonly double readyAt = Engine.time + HostLatency;

        // Seconds of play time a request takes to come back (the host's network delay); 0: at once.
        public static float HostLatency;

        static WWW()
        {
            Engine.Resetting += () => HostLatency = 0;
        }

        // The request completes here, so a coroutine that yields it goes on the next frame.
        public WWW(string url)
        {
            this.url = url;
            // The fetch blocks the calling thread until the whole body or file is read, where
            // Unity downloads in the background. Only isDone waits, for HostLatency seconds of
            // Engine.time.
            Fetch(url, out data, out err);
        }

        WWW(string url, byte[] data, string error)
        {
            this.url = url;
            this.data = data;
            err = error;
        }

        public string url { get; private set; }
        public bool isDone { get { return Engine.time >= readyAt; } }
        /// <summary>
        /// This jumps from 0 to 1 with no values between, where Unity reports partial download
        /// progress.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return err; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }

        public string text
        {
            get
            {
                if (data == null)
                {
                    return "";
                }
                using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                {
                    return r.ReadToEnd();
                }
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleRead)
                {
                    bundleRead = true;
                    bundle = err == null && data != null ? AssetBundle.FromZip(data, BundleName(url)) : null;
                }
                return bundle;
            }
        }

        /// <summary>
        /// This does nothing, since the data is already fully read. Unity's Dispose aborts a
        /// download that is still running.
        /// </summary>
        public void Dispose()
        {
        }

        // Cached copies live in DEVICE/UnityCache/<file name>/<version>.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string file = Path.Combine(Caching.Folder, BundleName(url), version.ToString());
            if (File.Exists(file))
            {
                return new WWW(url, File.ReadAllBytes(file), null);
            }
            byte[] data;
            string error;
            Fetch(url, out data, out error);
            if (error == null && !AssetBundle.IsZip(data))
            {
                error = "Failed to decompress data for the AssetBundle '" + url + "'.";
                data = null;
            }
            if (error == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, data);
            }
            return new WWW(url, data, error);
        }

        // The URL's file name, without query or fragment.
        static string BundleName(string url)
        {
            string path = url;
            int cut = path.IndexOfAny(new char[] { '?', '#' });
            if (cut >= 0)
            {
                path = path.Substring(0, cut);
            }
            string name = path.Substring(path.LastIndexOfAny(new char[] { '/', '\\', '!' }) + 1);
            return name.Length > 0 ? name : "bundle";
        }

        static void Fetch(string url, out byte[] data, out string error)
        {
            data = null;
            error = null;
            try
            {
                if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
                {
                    string rest = Uri.UnescapeDataString(url.Substring("jar:file://".Length));
                    int bang = rest.IndexOf("!/", StringComparison.Ordinal);
                    string archive = bang >= 0 ? rest.Substring(0, bang) : rest;
                    string entry = bang >= 0 ? rest.Substring(bang + 2) : "";
                    data = ReadArchive(archive, entry);
                    if (data == null)
                    {
                        error = "Couldn't open file " + archive + "!/" + entry;
                    }
                }
                else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                    if (File.Exists(path))
                    {
                        data = File.ReadAllBytes(path);
                    }
                    else
                    {
                        error = "Couldn't open file " + path;
                    }
                }
                else
                {
                    using (HttpResponseMessage response = Client().Send(new HttpRequestMessage(HttpMethod.Get, url)))
                    {
                        using (MemoryStream body = new MemoryStream())
                        {
                            response.Content.ReadAsStream().CopyTo(body);
                            data = body.ToArray();
                        }
                        if (!response.IsSuccessStatusCode)
                        {
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                error = inner.Message;
                data = null;
            }
        }

        static byte[] ReadArchive(string archive, string entry)
        {
            if (Directory.Exists(archive))
            {
                string path = Path.Combine(archive, entry);
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
            if (!File.Exists(archive))
            {
                return null;
            }
            using (ZipArchive zip = ZipFile.OpenRead(archive))
            {
                ZipArchiveEntry e = zip.GetEntry(entry);
                if (e == null)
                {
                    return null;
                }
                using (Stream s = e.Open())
                {
                    MemoryStream m = new MemoryStream();
                    s.CopyTo(m);
                    return m.ToArray();
                }
            }
        }

        // One client per proxy setting; HTTP_PROXY is read at each request.
        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy") ?? "";
            lock (clients)
            {
                HttpClient client;
                if (!clients.TryGetValue(proxy, out client))
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (proxy.Length > 0)
                    {
                        handler.Proxy = new WebProxy(proxy);
                        handler.UseProxy = true;
                    }
                    client = new HttpClient(handler);
                    client.Timeout = TimeSpan.FromSeconds(30);
                    clients[proxy] = client;
                }
                return client;
            }
        }
    }

    public static partial class Caching
    {
        internal static string Folder { get { return Path.Combine(Engine.DeviceFolder, "UnityCache"); } }

        /// <summary>
        /// This returns true even when there was nothing to delete. Unity returns false while
        /// cached bundles are in use, which is not tracked here.
        /// </summary>
        public static bool CleanCache()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            return true;
        }
    }

    // A bundle is a zip; each entry is an asset named by its file name without extension: text
    // files are TextAssets, png files Sprites; the first entry is the main asset.
    public partial class AssetBundle : Object
    {
        sealed class Entry
        {
            public string name;
            public string ext;
            public byte[] data;
            public Object asset;
        }

        readonly List<Entry> entries = new List<Entry>();

        internal static bool IsZip(byte[] data)
        {
            return data != null && data.Length >= 4 && data[0] == 'P' && data[1] == 'K' && data[2] == 3 && data[3] == 4;
        }

        internal static AssetBundle FromZip(byte[] data, string name)
        {
            if (!IsZip(data))
            {
                return null;
            }
            AssetBundle b = new AssetBundle();
            b.name = name;
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/"))
                        {
                            continue;
                        }
                        Entry entry = new Entry();
                        entry.name = Path.GetFileNameWithoutExtension(e.Name);
                        entry.ext = Path.GetExtension(e.Name).ToLowerInvariant();
                        using (Stream s = e.Open())
                        {
                            MemoryStream m = new MemoryStream();
                            s.CopyTo(m);
                            entry.data = m.ToArray();
                        }
                        b.entries.Add(entry);
                    }
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            return b;
        }

        public Object mainAsset { get { return entries.Count > 0 ? Load(entries[0]) : null; } }

        public Object LoadAsset(string name)
        {
            foreach (Entry e in entries)
            {
                if (string.Equals(e.name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(e.name + e.ext, name, StringComparison.OrdinalIgnoreCase))
                {
                    return Load(e);
                }
            }
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            // The first entry whose name matches is cast to T. If that entry is not a T, the
            // result is null even when another asset of that name is a T, where Unity looks for an
            // asset of type T.
            return LoadAsset(name) as T;
        }

        public Object[] LoadAllAssets()
        {
            List<Object> all = new List<Object>();
            foreach (Entry e in entries)
            {
                all.Add(Load(e));
            }
            return all.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Entry e in entries)
                {
                    if (e.asset)
                    {
                        DestroyImmediate(e.asset);
                    }
                }
            }
            entries.Clear();
            DestroyImmediate(this);
        }

        Object Load(Entry e)
        {
            if (e.asset)
            {
                return e.asset;
            }
            if (e.ext == ".png" || e.ext == ".jpg" || e.ext == ".jpeg")
            {
                // Images are not decoded: each becomes a sprite over a blank 2 x 2 texture. In
                // Unity the bundle's sprite keeps its own pixels and size.
                Texture2D tex = new Texture2D(2, 2);
                tex.name = e.name;
                e.asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                e.asset = new TextAsset(Decode(e.data));
            }
            e.asset.name = e.name;
            return e.asset;
        }

        static string Decode(byte[] data)
        {
            using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
            {
                return r.ReadToEnd();
            }
        }
    }
}
