using System;
using System.Threading;
using System.Windows;
using Newtonsoft.Json.Linq;
using RenvoTro.Utils;

namespace RenvoTro.Common
{
    /// <summary>
    /// The signed-in account and its VIP state, polled from the server with the client session id,
    /// and the client's clock synchronised with the server's.
    /// </summary>
    public class WebUserHandler
    {
        public delegate void MessagesHandler(object sender, object model, object obj);

        public static event MessagesHandler HandleMainWindowMessage;

        /// <summary>
        /// A ping every this many ticks of one second.
        /// </summary>
        private const int PING_TICKS = 30;

        private static System.Timers.Timer clientTimer;
        private static long lastTick;
        private static int ticks;

        public static string Account { get; set; } = "";
        public static int LoginStatus { get; set; } = Constants.LOGIN_STATUS_UNLOGIN;
        public static long ClientCallTime { get; set; }
        public static bool SynClientCallTime { get; set; }
        public static bool EnableTimedPingServer { get; set; } = true;

        public static bool IsVip()
        {
            return LoginStatus == Constants.LOGIN_STATUS_VIP;
        }

        /// <summary>
        /// Starts the timer that advances ClientCallTime and, while pings are enabled, asks the
        /// server for the account of this client's session.
        /// </summary>
        public static void InitClientTimer()
        {
            ClientCallTime = TimeUtils.GetCurrentTimeMillis();
            lastTick = ClientCallTime;
            clientTimer = new System.Timers.Timer(1000) { AutoReset = false };
            clientTimer.Elapsed += (s, e) =>
            {
                long now = TimeUtils.GetCurrentTimeMillis();
                ClientCallTime += now - lastTick;
                lastTick = now;
                if (EnableTimedPingServer && ticks++ % PING_TICKS == 0)
                {
                    PingServer();
                }
                clientTimer.Start();
            };
            clientTimer.Start();
        }

        private static void PingServer()
        {
            string body = HttpUtils.HttpPost(Constants.UserVipUrl, SessionParams(), Constants.HTTP_POST_TIMEOUT);
            if (StringUtils.IsNullOrEmpty(body))
            {
                return;
            }
            string account = "";
            int status = Constants.LOGIN_STATUS_UNLOGIN;
            try
            {
                JObject jobj = JObject.Parse(body);
                JToken result = jobj["result"];
                if ((jobj["status"] + "").Equals("0") && result is JObject)
                {
                    account = result["account"] + "";
                    status = StringUtils.ParseInt(result["status"] + "", Constants.LOGIN_STATUS_UNLOGIN);
                }
            }
            catch (Exception e)
            {
                Log.Error("User vip response - Exception. ", e);
                return;
            }
            if (account.Equals(Account) && status == LoginStatus)
            {
                return;
            }
            Account = account;
            LoginStatus = status;
            Log.Info("User status changed: " + status);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                RaiseMessage(Constants.V_LOGINSTATE_CHANGE, status);
                RaiseMessage(Constants.V_VIP_STATUS_CHANGED, null);
            }));
        }

        /// <summary>
        /// Logs the account out on the server, forgets it here and tells the main window and the
        /// web page.
        /// </summary>
        public static void AccountLogout()
        {
            string param = SessionParams();
            new Thread(() => HttpUtils.HttpPost(Constants.UserLogoutUrl, param, Constants.HTTP_POST_TIMEOUT))
            {
                Name = "AccountLogout",
                IsBackground = true
            }.Start();
            Account = "";
            LoginStatus = Constants.LOGIN_STATUS_UNLOGIN;
            RaiseMessage(Constants.V_LOGINSTATE_CHANGE, Constants.LOGIN_STATUS_UNLOGIN);
            RaiseMessage(Constants.V_VIP_STATUS_CHANGED, null);
            RaiseMessage(Constants.V_WEB_CALL_JS, Constants.WEB_CALL_JS_LOGOUT);
        }

        private static string SessionParams()
        {
            JObject param = JObject.Parse(Constants.GetAPIParams());
            param["sessionId"] = Constants.GetClientSessionId();
            return param.ToString(Newtonsoft.Json.Formatting.None);
        }

        private static void RaiseMessage(int model, object obj)
        {
            HandleMainWindowMessage?.Invoke((int)SignalID.ChangePage, model, obj);
        }
    }
}
