// Stand-in for Unity's API: WWW and WWWForm over System.Net.Http (the request runs in the background; isDone turns true when
// it ends; a coroutine that yields the WWW resumes then).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        internal readonly List<KeyValuePair<string, byte[]>> m_Binary = new List<KeyValuePair<string, byte[]>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            m_Binary.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
        }

        /// <summary>
        /// This stub ignores fileName and mimeType and sends the field name as the file name,
        /// whereas Unity uses the given file name and MIME type.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Binary.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
        }

        /// <summary>
        /// Here data URL-encodes only the text fields and drops binary parts, whereas Unity builds
        /// a multipart body once binary data is added.
        /// </summary>
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> kv in m_Fields)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append('&');
                    }
                    sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        internal HttpContent ToContent()
        {
            if (m_Binary.Count == 0)
            {
                return new FormUrlEncodedContent(m_Fields);
            }
            MultipartFormDataContent multi = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> kv in m_Fields)
            {
                multi.Add(new StringContent(kv.Value), kv.Key);
            }
            foreach (KeyValuePair<string, byte[]> kv in m_Binary)
            {
                multi.Add(new ByteArrayContent(kv.Value), kv.Key, kv.Key);
            }
            return multi;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly string m_Url;
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

        public WWW(string url)
        {
            m_Url = url;
            Start(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, WWWForm form)
        {
            m_Url = url;
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, url);
            req.Content = form.ToContent();
            Start(req);
        }

        public WWW(string url, byte[] postData)
        {
            m_Url = url;
            HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
            }
            Start(req);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> kv in headers)
                {
                    if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                    {
                        req.Content.Headers.Remove(kv.Key);
                        req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                }
            }
            Start(req);
        }

        void Start(HttpRequestMessage req)
        {
            Task.Run(async delegate
            {
                try
                {
                    using (HttpResponseMessage resp = await s_Client.SendAsync(req))
                    {
                        m_Bytes = await resp.Content.ReadAsByteArrayAsync();
                        Dictionary<string, string> h = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, IEnumerable<string>> kv in resp.Headers)
                        {
                            h[kv.Key.ToUpperInvariant()] = string.Join(",", kv.Value);
                        }
                        m_ResponseHeaders = h;
                        if (!resp.IsSuccessStatusCode)
                        {
                            m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                finally
                {
                    m_Done = true;
                }
            });
        }

        public string url
        {
            get { return m_Url; }
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        /// <summary>
        /// Progress here jumps from 0 to 1 on completion, while Unity reports fractional download
        /// progress.
        /// </summary>
        public float progress
        {
            get { return m_Done ? 1f : 0f; }
        }

        public string error
        {
            get { return m_Done ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return m_Done ? m_Bytes : new byte[0]; }
        }

        public string text
        {
            get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; }
        }

        /// <summary>
        /// This stub returns an empty 0x0 texture named after the URL instead of decoding the
        /// downloaded image as Unity does.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(0, 0);
                t.name = m_Url;
                return t;
            }
        }

        public override bool keepWaiting
        {
            get { return !m_Done; }
        }

        public void Dispose()
        {
        }
    }
}
