// Stand-in for Unity's engine (UnityEngine.WWW): a real HTTP request (GET, or POST of a WWWForm) run in the
// background; a coroutine that yields it waits until isDone.
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests here give up after 30 seconds of real time, while Unity's WWW sets no such
        /// limit.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static int s_inFlight;

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;

        public WWW(string url, WWWForm form)
        {
            m_url = url;
            Interlocked.Increment(ref s_inFlight);
            Task.Run(() => Request(form));
        }

        async Task Request(WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await s_client.GetAsync(m_url, m_cancel.Token)
                    : await s_client.PostAsync(m_url, new FormUrlEncodedContent(form.m_fields), m_cancel.Token);
                m_bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            finally
            {
                m_done = true;
                Interlocked.Decrement(ref s_inFlight);
            }
        }

        public bool isDone { get { return m_done; } }
        public string error { get { return m_done ? m_error : null; } }
        public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; } }

        public override bool keepWaiting { get { return !m_done; } }

        public void Dispose() { m_cancel.Cancel(); }

        // the host waits for requests in flight between frames, up to maxMilliseconds of real time
        internal static void WaitInFlight(int maxMilliseconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (Volatile.Read(ref s_inFlight) > 0 && clock.ElapsedMilliseconds < maxMilliseconds)
                Thread.Sleep(1);
        }
    }
}
