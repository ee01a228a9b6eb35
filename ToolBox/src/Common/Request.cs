namespace ToolBox.Common
{
    /// <summary>
    /// A special class to store requests in a thread-safe way.
    /// </summary>
    public class Request
    {
        /// <summary>
        /// Stored as int because Interlocked.Exchange has no overload for enum types.
        /// </summary>
        int m_request = (int)RequestId.Invalid;

        /// <summary>
        /// Fetch and reset the request.
        /// </summary>
        public RequestId Take()
        {
            // The read and the reset are one atomic step, so a request made on another thread
            // between them cannot be lost.
            return (RequestId)System.Threading.Interlocked.Exchange(
              ref m_request, (int)RequestId.Invalid);
        }

        /// <summary>
        /// Make a new request.
        /// </summary>
        public void Make(RequestId request)
        {
            // A new request overwrites any pending one; only the last is kept.
            System.Threading.Interlocked.Exchange(ref m_request, (int)request);
        }
    }

    public enum RequestId
    {
        /// <summary>
        /// Must stay first so its default value of zero means no request.
        /// </summary>
        Invalid,
        Search,
        Create,
        CancelSearch,
        CancelCreate
    }
}
