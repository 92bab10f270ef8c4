using System.Threading;
using PRIVELIA.Helper;

namespace PRIVELIA
{
    static class Program
    {
        /// <summary>
        /// Starts the WebSocket service and keeps the process alive while it serves.
        /// </summary>
        static void Main()
        {
            new WebSocket().WebStart();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
