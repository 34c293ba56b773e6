using System;
using System.Net.Sockets;
using System.Threading;
using SmartTracker.Common;
using Tracker.Common;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Network state: connected when a TCP connection to the device host opens. The state is
    /// checked every few seconds, and the connection-available message is sent when it returns.
    /// </summary>
    public class NetworkConnectionChecker : INetworkConnectionChecker
    {
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(2);
        private readonly Timer timer;

        public NetworkConnectionChecker()
        {
            timer = new Timer(_ => Check(), null, TimeSpan.Zero, TimeSpan.FromSeconds(10));
        }

        public bool IsConnected { get; set; }

        public bool Check()
        {
            var wasConnected = IsConnected;
            IsConnected = CanConnect();
            if (IsConnected && !wasConnected)
            {
                MessagingCenter.Send<object>(this, CommonsSettings.MESSAGE_CENTER_CONNECTION_IS_AVAILABLE);
            }
            return IsConnected;
        }

        private static bool CanConnect()
        {
            var host = AppInfo.HTTP_HOSTNAME_DEVICE?.Split('/')[0];
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }
            try
            {
                using (var client = new TcpClient())
                {
                    return client.ConnectAsync(host, AppInfo.HTTP_PORT_DEVICE == 0 ? 80 : AppInfo.HTTP_PORT_DEVICE).Wait(ConnectTimeout) && client.Connected;
                }
            }
            catch (AggregateException)
            {
                return false;
            }
        }
    }
}
