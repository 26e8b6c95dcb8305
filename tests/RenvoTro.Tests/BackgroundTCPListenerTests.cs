/*
 * Starts BackgroundTCPListener.Start on its own thread, polls the listener port on loopback until
 * a connection succeeds, then stops the listener and checks that the thread ends and a single
 * further attempt is refused.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using RenvoTro.Common;
using Xunit;

namespace RenvoTro.Tests
{
    public class BackgroundTCPListenerTests
    {
        /// <summary>
        /// While started, a phone's connection to the listener port is accepted; after Stop it is
        /// refused and the listening thread ends.
        /// </summary>
        [Fact]
        public void AcceptsConnectionsUntilStopped()
        {
            var listener = new BackgroundTCPListener();
            // A background thread cannot keep the test process alive if Start never returns.
            var thread = new Thread(listener.Start) { IsBackground = true };
            thread.Start();

            Assert.True(Connects(TimeSpan.FromSeconds(5)));

            listener.Stop();
            Assert.True(thread.Join(5000));
            Assert.False(Connects(TimeSpan.Zero));
        }

        private static bool Connects(TimeSpan within)
        {
            var watch = Stopwatch.StartNew();
            // Do-while makes at least one attempt even with a zero span; failures retry every 50
            // ms until the span has passed.
            do
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect("127.0.0.1", Constants.DEFAULT_BACKGROUND_LISTENER_TCP_PORT);
                        return true;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            } while (watch.Elapsed < within);
            return false;
        }
    }
}
