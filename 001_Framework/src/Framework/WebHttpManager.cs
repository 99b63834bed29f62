using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// Runs the game's HTTP requests one after another from a queue; MainLoop ticks it each fixed frame.
    /// </summary>
    public class WebHttpManager : Singleton<WebHttpManager>
    {
        public enum QueryOrder
        {
            FIFO,   // at the end of the queue
            LTLast, // at the head of the queue: the latest goes first
            DONE    // at once, outside the queue
        }

        public const float TIMEOUT_SECONDS = 30f;

        List<WebHttp> waiting = new List<WebHttp>();
        List<WebHttp> running = new List<WebHttp>();
        WebHttp current;

        public void AddRequest(WebHttp request, QueryOrder order = QueryOrder.FIFO)
        {
            switch (order)
            {
                case QueryOrder.FIFO:
                    waiting.Add(request);
                    break;
                case QueryOrder.LTLast:
                    waiting.Insert(0, request);
                    break;
                case QueryOrder.DONE:
                    running.Add(request);
                    request.Start();
                    break;
            }
        }

        /// <summary>
        /// Drops the waiting and running requests with this tag; their callbacks will not run.
        /// </summary>
        public void ClearRequest(string tag)
        {
            waiting.RemoveAll(request => request.tag == tag);
            running.RemoveAll(request => request.tag == tag);
            if (current != null && current.tag == tag)
            {
                current = null;
            }
        }

        public void tick(float deltaTime)
        {
            if (current == null && waiting.Count > 0)
            {
                current = waiting[0];
                waiting.RemoveAt(0);
                running.Add(current);
                current.Start();
            }
            List<WebHttp> ended = null;
            foreach (WebHttp request in running)
            {
                request.elapsed += deltaTime;
                if (request.IsDone || request.elapsed > TIMEOUT_SECONDS)
                {
                    if (ended == null)
                    {
                        ended = new List<WebHttp>();
                    }
                    ended.Add(request);
                }
            }
            if (ended == null)
            {
                return;
            }
            foreach (WebHttp request in ended)
            {
                running.Remove(request);
                if (request == current)
                {
                    current = null;
                }
                if (request.IsDone)
                {
                    request.Finish();
                }
                else
                {
                    request.TimeOut();
                }
            }
        }
    }
}
