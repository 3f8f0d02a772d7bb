// Stand-in for Unity 4's WWW, WWWForm and AssetBundle. Local paths and file:// URLs are read from disk at
// once; http(s) goes through HttpClient, which honours the standard http_proxy setting, and fails while
// the host has no network. Textures are blank
// placeholders (no image decoding). A bundle is a placeholder text file:
//   UnityEngine placeholder AssetBundle
//   main: <the main asset's component type>
//   <its Sprite[] field>: <sprite names...>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        readonly Task request;
        byte[] data;
        string failure;

        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            bool remote = url.StartsWith("http://") || url.StartsWith("https://");
            if (!remote) Read();
            request = remote ? Fetch() : Task.CompletedTask;
        }

        void Read()
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { failure = "Couldn't open file " + path + ": " + e.Message; }
        }

        async Task Fetch()
        {
            try
            {
                if (Application.internetReachability == NetworkReachability.NotReachable) throw new HttpRequestException("Could not resolve host: no network");
                using (HttpResponseMessage response = await http.GetAsync(url))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e.Message; }
        }

        internal void Wait() { request.Wait(); }

        public bool isDone { get { return request.IsCompleted; } }

        public string error { get { return isDone ? failure : null; } }

        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture { get { return new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(url) }; } }

        public AssetBundle assetBundle { get { return AssetBundle.Read(text); } }

        public void Dispose() { }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        /// <summary>Kept by URL and version: a cached version is not fetched again.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string key = url + "#" + version;
            if (Caching.cache.TryGetValue(key, out byte[] kept)) return new WWW(url, kept);
            var www = new WWW(url);
            www.request.ContinueWith(t => { if (www.failure == null) lock (Caching.cache) Caching.cache[key] = www.data; });
            return www;
        }

        WWW(string url, byte[] kept)
        {
            this.url = url;
            data = kept;
            request = Task.CompletedTask;
        }
    }

    public class WWWForm
    {
        public readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public void AddField(string fieldName, string value) { fields[fieldName] = value; }

        public void AddBinaryData(string fieldName, byte[] contents) { fields[fieldName] = contents; }
    }

    public class AssetBundle : Object
    {
        const string Header = "UnityEngine placeholder AssetBundle";

        public Object mainAsset { get; private set; }

        /// <summary>Null when the text is not a placeholder bundle, as Unity gives for bytes that are no bundle.</summary>
        internal static AssetBundle Read(string text)
        {
            string[] lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            if (lines.Length < 2 || lines[0] != Header || !lines[1].StartsWith("main:")) return null;
            string typeName = lines[1].Substring(5).Trim();
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
            if (type == null) return null;
            GameObject asset = Host.Prefab(type.Name);
            Component main = asset.AddComponent(type);
            foreach (string line in lines.Skip(2))
            {
                int colon = line.IndexOf(':');
                var sprites = line.Substring(colon + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    .Select(n => Sprite.Create(new Texture2D(8, 8) { name = n }, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f))).ToArray();
                type.GetField(line.Substring(0, colon).Trim())?.SetValue(main, sprites);
            }
            return new AssetBundle { mainAsset = asset };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) Object.DestroyImmediate(mainAsset);
        }
    }
}
