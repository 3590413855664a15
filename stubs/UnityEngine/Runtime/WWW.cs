// Plain stand-in for the Unity engine written for this project: a GET fetched in the background by HttpClient with a short timeout.
// Whatever host the url names, the GET goes to the host:port that $UNITY_STANDIN_WEB names (this machine's web host
// stand-in); without it nothing is fetched and the request fails.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        string m_error;
        byte[] m_bytes = new byte[0];

        public WWW(string url)
        {
            m_url = url;
            var web = Environment.GetEnvironmentVariable("UNITY_STANDIN_WEB");
            if (string.IsNullOrEmpty(web))
            {
                m_error = "no web host: $UNITY_STANDIN_WEB is not set";
                m_done = true;
                return;
            }
            Task.Run(() => Fetch("http://" + web + new Uri(url).PathAndQuery));
        }

        async Task Fetch(string url)
        {
            try
            {
                using (var response = await s_client.GetAsync(url, m_cancel.Token).ConfigureAwait(false))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
                m_bytes = new byte[0];
            }
            m_done = true;
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get { return m_done; }
        }

        // Null while running and after a success.
        public string error
        {
            get { return m_done ? m_error : null; }
        }

        // Empty until done, and after a failure.
        public string text
        {
            get { return m_done ? System.Text.Encoding.UTF8.GetString(m_bytes) : string.Empty; }
        }

        public byte[] bytes
        {
            get { return m_done ? m_bytes : new byte[0]; }
        }

        public override bool keepWaiting
        {
            get { return !m_done; }
        }

        public void Dispose()
        {
            m_cancel.Cancel();
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
