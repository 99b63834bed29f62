/*
 * Wraps one HTTP exchange over a single HttpClient shared by all instances. The chained setters
 * configure the request, and WebHttpManager calls Start, polls IsDone and then calls Finish or
 * TimeOut, which pick the success or failure callback. With useAsync the blocking send runs in a
 * thread-pool task and IsDone follows that task. Without it, Start blocks the caller until the
 * response is read. Perform writes Text, StateCode and IsSucceed, which the callbacks read
 * afterwards.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Framework
{
    /// <summary>
    /// One HTTP request for WebHttpManager: a GET of the url, or a POST of the form data set by SetPostData.
    /// When it ends, WebHttpManager.tick calls the complete callback (status 2xx) or the failed callback, on the main thread.
    /// </summary>
    public class WebHttp
    {
        /// <summary>
        /// One static client serves every request, so all requests share its settings and
        /// connection pool.
        /// </summary>
        static readonly HttpClient httpClient = new HttpClient();

        public string url;
        public string postData;
        public string tag;
        public bool useAsync;
        /// <summary>
        /// Only WebHttpManager.tick advances this value; the request itself never reads it.
        /// </summary>
        public float elapsed;

        public string Text;
        public int StateCode;
        public bool IsSucceed;

        Action<WebHttp> onComplete;
        Action<WebHttp> onFailed;
        Task task;
        bool isDone;

        public WebHttp(string url)
        {
            this.url = url;
        }

        public static WebHttp Create(string url)
        {
            return new WebHttp(url);
        }

        /// <summary>
        /// A fresh copy of a request (to send it again).
        /// </summary>
        public static WebHttp Create(WebHttp other)
        {
            // Results and elapsed are not copied, so the copy starts unsent with a fresh timeout.
            WebHttp copy = new WebHttp(other.url);
            copy.postData = other.postData;
            copy.tag = other.tag;
            copy.useAsync = other.useAsync;
            copy.onComplete = other.onComplete;
            copy.onFailed = other.onFailed;
            return copy;
        }

        public WebHttp SetCompleteCallback(Action<WebHttp> callback)
        {
            onComplete = callback;
            return this;
        }

        public WebHttp SetFailedCallback(Action<WebHttp> callback)
        {
            onFailed = callback;
            return this;
        }

        public WebHttp SetPostData(string data)
        {
            postData = data;
            return this;
        }

        public WebHttp SetTag(string tag)
        {
            this.tag = tag;
            return this;
        }

        public WebHttp SetUseAsync(bool useAsync)
        {
            this.useAsync = useAsync;
            return this;
        }

        public bool IsDone
        {
            // In async mode the task's completion decides. In sync mode Start sets isDone after
            // Perform returns, so IsDone is already true when Start returns.
            get { return useAsync ? task != null && task.IsCompleted : isDone; }
        }

        internal void Start()
        {
            if (useAsync)
            {
                // Perform runs on a pool thread, so the result fields are written off the main
                // thread and are read only after the task completes.
                task = Task.Run(new Action(Perform));
            }
            else
            {
                // Blocks the calling thread until the response body has been read.
                Perform();
                isDone = true;
            }
        }

        void Perform()
        {
            try
            {
                HttpResponseMessage response;
                // Any non-null postData, even an empty string, makes the request a POST.
                if (postData != null)
                {
                    StringContent content = new StringContent(postData, Encoding.UTF8, "application/x-www-form-urlencoded");
                    response = httpClient.PostAsync(url, content).Result;
                }
                else
                {
                    response = httpClient.GetAsync(url).Result;
                }
                StateCode = (int)response.StatusCode;
                // The body is read for error statuses too, so failed callbacks can still see the
                // server's text.
                Text = response.Content.ReadAsStringAsync().Result;
                IsSucceed = response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                // StateCode 0 marks a request that threw before any status arrived; Text then
                // holds the exception message.
                StateCode = 0;
                Text = e.Message;
                IsSucceed = false;
            }
        }

        internal void TimeOut()
        {
            // 408 marks a request that tick gave up on after TIMEOUT_SECONDS without it finishing.
            StateCode = 408;
            Text = null;
            IsSucceed = false;
            Finish();
        }

        internal void Finish()
        {
            // Exactly one of the two callbacks runs. Failures are also logged with url, status and
            // text, even when no failed callback is set.
            if (IsSucceed)
            {
                if (onComplete != null)
                {
                    onComplete(this);
                }
            }
            else
            {
                ADebug.LogError(string.Format("WebHttp {0} failed: {1} {2}", url, StateCode, Text));
                if (onFailed != null)
                {
                    onFailed(this);
                }
            }
        }
    }
}
