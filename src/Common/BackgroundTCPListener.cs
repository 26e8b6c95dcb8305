using System;
using System.Net;
using System.Net.Sockets;
using RenvoTro.Utils;

namespace RenvoTro.Common
{
    /// <summary>
    /// Accepts the phones' TCP connections on Constants.DEFAULT_BACKGROUND_LISTENER_TCP_PORT, so a
    /// phone can tell that this PC is there. Start blocks its thread until Stop.
    /// </summary>
    public class BackgroundTCPListener
    {
        private TcpListener listener;
        private volatile bool running;

        public void Start()
        {
            try
            {
                listener = new TcpListener(IPAddress.Any, Constants.DEFAULT_BACKGROUND_LISTENER_TCP_PORT);
                listener.Start();
                running = true;
                Log.Info("Background TCP listener started.");
                while (running)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        Log.Info("Background TCP listener accepted " + client.Client.RemoteEndPoint);
                    }
                }
            }
            catch (Exception e)
            {
                if (running)
                {
                    Log.Error("Background TCP listener failed. ", e);
                }
            }
            finally
            {
                running = false;
                listener?.Stop();
            }
        }

        public void Stop()
        {
            running = false;
            listener?.Stop();
            Log.Info("Background TCP listener stopped.");
        }
    }
}
