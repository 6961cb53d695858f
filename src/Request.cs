using System.Threading;

namespace MelvoDex
{
    /// <summary>
    /// 面板发出的请求，等待外部事件处理
    /// </summary>
    public class Request
    {
        // Kept as an int so that Interlocked can hand it over safely between the pane's thread and
        // Revit's.
        private int m_request = (int)RequestId.None;

        /// <summary>
        /// 取出请求，并复位为None
        /// </summary>
        public RequestId Take()
        {
            return (RequestId)Interlocked.Exchange(ref m_request, (int)RequestId.None);
        }

        /// <summary>
        /// 设置请求
        /// </summary>
        public void Make(RequestId request)
        {
            Interlocked.Exchange(ref m_request, (int)request);
        }
    }
}
