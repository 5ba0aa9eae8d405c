/*
 * Stand-in for Unity's web access (UnityWebRequest, DownloadHandler, WWW, AssetBundle): a request reads
 * the file <Engine.WebRoot>/<host>/<path> (query ignored; a path ending in "/" reads "index.html").
 * A missing file answers HTTP 404, a host with no folder is a network error. Each request prints its URL
 * (a POST also the names of its form fields).
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    internal static class WebFiles
    {
        // answers (bytes, HTTP code, error); code 0 means the host cannot be reached
        internal static byte[] Read(string url, out long code, out string error, WWWForm form = null)
        {
            Engine.Print("[web] " + url + (form == null ? "" : " (form: " + string.Join(", ", form.fields.Keys) + ")"));
            code = 0; error = "Cannot resolve destination host";
            Uri u;
            if (!Uri.TryCreate(url, UriKind.Absolute, out u) || string.IsNullOrEmpty(u.Host)) return null;
            string dir = Path.Combine(Engine.WebRoot ?? ".", u.Host);
            if (!Directory.Exists(dir)) return null;
            string path = Uri.UnescapeDataString(u.AbsolutePath);
            if (path.EndsWith("/")) path += "index.html";
            string file = Path.Combine(dir, path.TrimStart('/'));
            if (!File.Exists(file)) { code = 404; error = "HTTP/1.1 404 Not Found"; return null; }
            code = 200; error = null;
            return File.ReadAllBytes(file);
        }
    }

    public class WWWForm
    {
        internal readonly System.Collections.Generic.Dictionary<string, string> fields = new System.Collections.Generic.Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
    }

    public class WWW : CustomYieldInstruction
    {
        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public WWW(string url)
        {
            this.url = url;
            long code; string err;
            // The file is read during construction and keepWaiting answers false, so the result is
            // there before any yield; Unity's WWW downloads in the background and keeps a
            // coroutine waiting until it is done.
            bytes = WebFiles.Read(url, out code, out err) ?? new byte[0];
            error = err;
        }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8) { name = Path.GetFileName(url) };
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    public class AssetBundle : Object
    {
        // a bundle's bytes are text: one asset name a line; each asset loads as a blank one of that name
        string[] names = new string[0];
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return new AssetBundle { names = Encoding.UTF8.GetString(binary ?? new byte[0]).Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray() };
        }
        public bool Contains(string name) { return names.Contains(name); }
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!Contains(name)) return null;
            var o = (T)Activator.CreateInstance(typeof(T) == typeof(Texture2D) ? typeof(Texture2D) : typeof(T), true);
            if (o is Texture2D t) t.LoadImage(new byte[0]);
            o.name = name;
            return o;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public byte[] data { get { return bytes; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return isDone && responseCode == 0; } }
        public bool isHttpError { get { return responseCode >= 400; } }

        WWWForm form;
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest { url = uri, form = formData }; }
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            long code; string err;
            // The read happens inside this call and isDone is true on return, unlike Unity, where
            // the request completes over later frames and the returned operation tracks it.
            downloadHandler.bytes = WebFiles.Read(url, out code, out err, form) ?? new byte[0];
            responseCode = code; error = err; isDone = true;
            return new UnityWebRequestAsyncOperation();
        }
        public void Dispose() { }
    }
}
