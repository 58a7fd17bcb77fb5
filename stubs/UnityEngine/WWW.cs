// Stand-in of Unity's WWW and WWWForm over HttpClient (which honours the http_proxy setting), and
// of AndroidJavaClass, which finds the C# stand-in of a Java class by its full name and calls its
// static methods, on the Android platform only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        internal static int inFlight;

        private readonly Task task;
        private readonly int frame;
        private readonly bool isBundle;
        private byte[] data;
        private string failure;
        private Texture2D textureValue;
        private AssetBundle bundleValue;

        /// <summary>A GET of the url.</summary>
        public WWW(string url) : this(url, null, false) { }

        /// <summary>A POST of the form's fields, urlencoded.</summary>
        public WWW(string url, WWWForm form) : this(url, form, false) { }

        private WWW(string url, WWWForm form, bool isBundle)
        {
            this.url = url;
            this.isBundle = isBundle;
            frame = Time.frameCount;
            Interlocked.Increment(ref inFlight);
            task = Fetch(form);
        }

        /// <summary>A download whose assetBundle is made from the file.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, true); }

        private async Task Fetch(WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public string url { get; private set; }

        /// <summary>As in the player, never in the frame that made the request, however fast the server answers.</summary>
        public bool isDone { get { return task.IsCompleted && Time.frameCount != frame; } }

        public string error { get { return isDone ? failure : null; } }

        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        /// <summary>The downloaded PNG as a texture of the PNG's own size; null when it is not a PNG.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] png = bytes;
                if (textureValue == null && png.Length >= 24 && png[1] == 'P' && png[2] == 'N' && png[3] == 'G')
                {
                    textureValue = new Texture2D(BigEndian(png, 16), BigEndian(png, 20));
                }
                return textureValue;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundleValue == null && isBundle && isDone && failure == null)
                {
                    string name = url.Substring(url.LastIndexOf('/') + 1);
                    bundleValue = new AssetBundle { name = name, mainAsset = new TextAsset { name = name, bytes = bytes, text = text } };
                }
                return bundleValue;
            }
        }

        private static int BigEndian(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }
    }

    public class AndroidJavaClass
    {
        private readonly Type type;

        /// <summary>Fails off Android and for a class that has no stand-in, as the Java bridge does.</summary>
        public AndroidJavaClass(string className)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                throw new Exception("AndroidJavaClass is only available on Android");
            }
            type = FindType(className);
            if (type == null)
            {
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            }
        }

        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)Invoke(methodName, args); }

        private object Invoke(string methodName, object[] args)
        {
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            }
            try
            {
                return method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type found = assembly.GetType(name);
                if (found != null)
                {
                    return found;
                }
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    try
                    {
                        found = Assembly.Load(reference).GetType(name);
                    }
                    catch (Exception)
                    {
                    }
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
