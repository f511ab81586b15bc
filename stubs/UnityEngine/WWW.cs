// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient, completion observed by the player loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW
    {
        /// <summary>
        /// This stub times requests out after 30 seconds, unlike Unity's WWW, which has no timeout
        /// setting.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] data = new byte[0];
        readonly string url;
        public string error { get; private set; }
        public bool isDone => task.IsCompleted;
        public string text => isDone ? Encoding.UTF8.GetString(data) : "";

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Fetch(form);
            EngineHost.pending.Add(task);
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                using var r = await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
                data = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }
    }
}
