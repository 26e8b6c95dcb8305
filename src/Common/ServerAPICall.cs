/*
 * Runs the startup calls to the server on background threads: a start report, a client clock
 * value, and a check for important notices. Notices are fetched from Constants.ImportantMsgUrl
 * with up to three attempts spaced five seconds apart. A good response can update WebUserHandler's
 * call time and ping switch, reset the stored don't-tip flag when the version or message changes,
 * and open a NotificationWnd on the UI thread for each entry that has a url. SynchronizationTime
 * uses the same endpoint synchronously and takes only the time value. Each parser accepts a
 * response only when it is a JSON object whose status reads as 0.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using RenvoTro.Utils;
using RenvoTro.View;

namespace RenvoTro.Common
{
    internal class ServerAPICall
    {
        /// <summary>
        /// Each of these response fields is compared with its own value, stored under
        /// IMPORTANT_NOTIFY_IC_ and its name. When one differs, the "don't tip again" flag is reset
        /// so the notice shows again.
        /// </summary>
        private static List<string> fields = new List<string>() { "version", "message" };

        /// <summary>
        /// 启动的时候上报相关接口
        /// </summary>
        public static void AllRequestToServerOnStartup()
        {
            (new Thread(() =>
            {
                //上报服务端
                ReportToServer();
                //同步客户端时间
                WebUserHandler.ClientCallTime = TimeUtils.GetTaoBaoTime();
                //同步重要信息
                CheckNotifyMessages();
            }) { Name = "AllRequestToServerOnStartup", IsBackground = true }).Start();
        }

        /// <summary>
        /// Sends the start report once, with no retry; the response only decides what gets logged.
        /// Because of the return after parsing, the final failure warning appears only when the
        /// body is empty, is the literal text null, or parsing throws.
        /// </summary>
        private static void ReportToServer()
        {
            string resultStr = HttpUtils.HttpPost(Constants.ReportStartSuccUrl, Constants.GetAPIParams(), Constants.HTTP_POST_TIMEOUT);
            Log.Debug("Report - Response the resultStr=" + resultStr + "   param=" + Constants.GetAPIParams());
            if (!StringUtils.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
            {
                try
                {
                    // The cast throws when the body is valid JSON but not an object, for example
                    // an array, and that lands in the outer catch.
                    var jobj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(resultStr);
                    if (!StringUtils.IsNullOrEmpty(jobj))
                    {
                        // Concatenating with an empty string turns the token into its text, so
                        // both the number 0 and the string "0" match.
                        if (jobj.ContainsKey("status") && (jobj.GetValue("status") + "").Equals("0"))
                        {
                            Log.Debug("Report request - success.");
                        }
                        else
                        {
                            try
                            {
                                object result = jobj["result"];
                                // A result that is missing, empty or an empty array is logged as
                                // no data; any other content is logged as an error payload.
                                if (StringUtils.IsNullOrEmpty(result) || result.ToString().Trim().Equals("[]"))
                                {
                                    Log.Error("Report request - no data. result={" + result + "}");
                                }
                                else
                                {
                                    Log.Error("Report response data - Error. result={" + result + "}");
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Report response data - Exception. " + ex.ToString());
                            }
                        }
                    }
                    else
                    {
                        Log.Error("Report response data - JSON conversion failed. result={" + jobj + "}");
                    }
                    return;
                }
                catch (Exception ex)
                {
                    Log.Error("Report request - Exception. " + ex.ToString());
                }
            }
            Log.Warning("Report - failed.");
        }

        /// <summary>
        /// 重要的信息提示用户
        /// </summary>
        private static void CheckNotifyMessages()
        {
            (new Thread(() =>
            {
                try
                {
                    // Attempts are spaced by their start times. oldTime starts at 0, so the first
                    // attempt runs at once. If attempt one starts at 1000 ms and fails at 1800 ms,
                    // the loop sleeps 4200 ms and attempt two starts near 6000 ms. A request that
                    // takes longer than 5000 ms causes no sleep.
                    int i = 0, testNum = 3;
                    long oldTime = 0, interval = 5000;
                    while (i < testNum)
                    {
                        long nowTime = TimeUtils.GetCurrentTimeMillis();
                        if ((nowTime - oldTime) < interval)
                        {
                            Thread.Sleep((int)(interval - nowTime + oldTime));
                        }
                        oldTime = TimeUtils.GetCurrentTimeMillis();
                        Log.Info("Notification - times - { " + (i + 1) + " }.");
                        // Only a true result stops the retries. True needs status 0 and a
                        // non-empty result, so a reply with no notices is also retried, up to
                        // three requests in all.
                        if (NotifyMessagesRequestServer())
                        {
                            break;
                        }
                        i++;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Notification - The url is not valid. " + ex.ToString());
                }
            }) { Name = "CheckNotifyMessages", IsBackground = true }).Start();
        }

        /// <summary>
        /// Returns true only when the response parses as an object with status 0 and a non-empty
        /// result, and the entry loop finishes without an exception. Every other path logs and
        /// returns false, which makes CheckNotifyMessages try again.
        /// </summary>
        public static bool NotifyMessagesRequestServer()
        {
            string resultStr = HttpUtils.HttpPost(Constants.ImportantMsgUrl, Constants.GetAPIParams(), Constants.HTTP_POST_TIMEOUT);
            Log.Debug("Notification - Response the resultStr=" + resultStr + "   param=" + Constants.GetAPIParams());
            if (!StringUtils.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
            {
                try
                {
                    var jobj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(resultStr);
                    if (!StringUtils.IsNullOrEmpty(jobj))
                    {
                        if (jobj.ContainsKey("status") && (jobj.GetValue("status") + "").Equals("0"))
                        {
                            Log.Debug("Notification request - success.");
                            try
                            {
                                // "version" and "message" each have their own stored mark.
                                foreach (string key in fields)
                                {
                                    // The mark check runs before the result checks, so the stored
                                    // marks and the no-tip flag are updated even when the response
                                    // carries no notices.
                                    if (jobj.ContainsKey(key))
                                    {
                                        try
                                        {
                                            var stringIC = (jobj[key] + "");
                                            if (!StringUtils.IsNullOrEmpty(stringIC))
                                            {
                                                Log.Debug("Notification get version. " + stringIC);
                                                var stringICMark = ConfigSetting.GetStringValByKey("IMPORTANT_NOTIFY_IC_" + key);
                                                // Example: a stored version of 3 and a received 4
                                                // stores 4 and writes "False" to
                                                // NotificationWnd.KEY_NO_TIP, so a notice the user
                                                // had muted shows again. An equal value leaves the
                                                // flag as it is.
                                                if (StringUtils.IsNullOrEmpty(stringICMark) || !stringICMark.Equals(stringIC))
                                                {
                                                    ConfigSetting.SetKeyAndVal("IMPORTANT_NOTIFY_IC_" + key, stringIC);
                                                    ConfigSetting.SetKeyAndVal(NotificationWnd.KEY_NO_TIP, false.ToString());
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Error("Failed to store version data locally. " + ex.Message);
                                        }
                                    }
                                }

                                object result = jobj["result"];
                                if (StringUtils.IsNullOrEmpty(result) || result.ToString().Trim().Equals("[]"))
                                {
                                    Log.Debug("Notification request - no data.");
                                    return false;
                                }
                                // Result may be an array or a single object. JArray.FromObject
                                // throws for a single object, so the fallback wraps it as a
                                // one-element array, turning {"url":...} into [{"url":...}]. If
                                // both steps fail, the array stays empty and the method returns
                                // false.
                                Newtonsoft.Json.Linq.JArray jsonArray = new Newtonsoft.Json.Linq.JArray();
                                try
                                {
                                    jsonArray = Newtonsoft.Json.Linq.JArray.FromObject(result);
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        jsonArray.Add(Newtonsoft.Json.Linq.JObject.FromObject(result));
                                    }
                                    catch (Exception) { }
                                }
                                if (jsonArray == null || jsonArray.Count == 0)
                                {
                                    Log.Debug("Notification request - data error.");
                                    return false;
                                }
                                // jo is declared outside the loop and read by the dispatcher
                                // lambda below. This works because Dispatcher.Invoke blocks until
                                // the lambda finishes. With an asynchronous call, later iterations
                                // could change jo before the lambda reads it.
                                Newtonsoft.Json.Linq.JObject jo = null;
                                for (int i = 0; i < jsonArray.Count; i++)
                                {
                                    jo = Newtonsoft.Json.Linq.JObject.FromObject(jsonArray[i]);
                                    if (!StringUtils.IsNullOrEmpty(jo))
                                    {
                                        if (jo.ContainsKey("t"))
                                        {
                                            try
                                            {
                                                Log.Debug("Notification get t. " + (jo["t"] + ""));
                                                // The current ClientCallTime is passed as the
                                                // fallback, so a t that cannot be parsed keeps the
                                                // value set at startup. SynClientCallTime is set to
                                                // true whenever the parse call does not throw.
                                                WebUserHandler.ClientCallTime = StringUtils.ParseLong((jo["t"] + ""), WebUserHandler.ClientCallTime);
                                                WebUserHandler.SynClientCallTime = true;

                                            }
                                            catch (Exception ex)
                                            {
                                                Log.Error("Notification t error. ", ex);
                                            }
                                        }
                                        if (jo.ContainsKey("pt"))
                                        {
                                            try
                                            {
                                                Log.Debug("Notification get pt. " + (jo["pt"] + ""));
                                                // true is passed as ParseBool's fallback for pt.
                                                WebUserHandler.EnableTimedPingServer = StringUtils.ParseBool((jo["pt"] + ""), true);

                                            }
                                            catch (Exception ex)
                                            {
                                                Log.Error("Notification pt error. ", ex);
                                            }
                                        }
                                        if (jo.ContainsKey("url"))
                                        {
                                            string url = (jo["url"] + "");
                                            if (!StringUtils.IsNullOrEmpty(url))
                                            {
                                                Log.Debug("Notification get url. " + url);

                                                // The localized title is used only when the entry
                                                // has no title key; a present title key replaces it
                                                // with that key's text.
                                                string title = LanguageUtils.GetLanguageStr("software.message");
                                                if (jo.ContainsKey("title"))
                                                {
                                                    try
                                                    {
                                                        title = (jo["title"] + "");
                                                        if (!StringUtils.IsNullOrEmpty(title))
                                                        {
                                                            Log.Debug("Notification get title. " + title);
                                                        }
                                                    }
                                                    catch (Exception) { }
                                                }
                                                // Invoke runs the window creation synchronously on
                                                // the UI thread, so each notice window is created
                                                // before the next entry is read.
                                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    NotificationWnd notificationWnd = new NotificationWnd();
                                                    // Size is applied only when both keys exist, and
                                                    // each side must exceed 20 on its own: width 15 with
                                                    // height 300 keeps the default width and sets the
                                                    // height to 300. 0 is passed as the parse fallback,
                                                    // and the same check ignores it.
                                                    if (jo.ContainsKey("width") && jo.ContainsKey("height"))
                                                    {
                                                        try
                                                        {
                                                            var getWidth = StringUtils.ParseInt((jo["width"] + ""), 0);
                                                            var getHeight = StringUtils.ParseInt((jo["height"] + ""), 0);
                                                            Log.Debug("Notification get width. " + getWidth);
                                                            Log.Debug("Notification get height. " + getHeight);
                                                            if (getWidth > 20)
                                                            {
                                                                notificationWnd.Width = getWidth;
                                                            }
                                                            if (getHeight > 20)
                                                            {
                                                                notificationWnd.Height = getHeight;
                                                            }
                                                        }
                                                        catch (Exception) { }
                                                    }
                                                    if (jo.ContainsKey("delay"))
                                                    {
                                                        try
                                                        {
                                                            // The parsed delay is set on the window before
                                                            // ShowWnd is called.
                                                            var getDelay = StringUtils.ParseInt((jo["delay"] + ""), 0);
                                                            notificationWnd.Delay = getDelay;
                                                            Log.Debug("Notification get delay. " + getDelay);
                                                        }
                                                        catch (Exception) { }
                                                    }
                                                    notificationWnd.ShowWnd(title, url);
                                                }));
                                            }
                                        }
                                        else
                                        {
                                            Log.Debug("Notification request - url is empty.");
                                        }
                                    }
                                }
                                // Returns true even when no entry had a url, so a successful reply
                                // that carries only t or pt still ends the retries.
                                return true;
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Notification response data - Exception. " + ex.ToString());
                            }
                        }
                        else
                        {
                            // On a non-zero status the server's message field is only logged; the
                            // success branch treats the same field name as a notice mark.
                            if (jobj.ContainsKey("message"))
                            {
                                Log.Error("Notification request failed. " + (jobj["message"] + ""));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Notification request - Exception. " + ex.ToString());
                }
            }
            Log.Warning("Notification - failed.");
            return false;
        }

        /// <summary>
        /// Runs on the caller's thread, with up to three requests spaced at least 3000 ms apart by
        /// start time, so it can block for several seconds plus request timeouts. It retries only
        /// while the body is empty. A reply of the text null ends the loop and is then skipped, and
        /// a reply that fails to parse or has a non-zero status is not retried.
        /// </summary>
        public static void SynchronizationTime()
        {
            int i = 0, testNum = 3;
            long oldTime = 0, interval = 3000;
            string resultStr = null;
            while (i < testNum)
            {
                long nowTime = TimeUtils.GetCurrentTimeMillis();
                if ((nowTime - oldTime) < interval)
                {
                    Thread.Sleep((int)(interval - nowTime + oldTime));
                }
                oldTime = TimeUtils.GetCurrentTimeMillis();
                Log.Info("syntime - times - { " + (i + 1) + " }.");
                // Same endpoint as the notice check, but only the t value of the reply is used
                // here; no windows, marks or ping switch are touched.
                resultStr = HttpUtils.HttpPost(Constants.ImportantMsgUrl, Constants.GetAPIParams(), Constants.HTTP_POST_TIMEOUT);
                if (!StringUtils.IsNullOrEmpty(resultStr)) break;
                i++;
            }

            Log.Debug("syntime - Response the resultStr=" + resultStr + "   param=" + Constants.GetAPIParams());
            if (!StringUtils.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
            {
                try
                {
                    var jobj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(resultStr);
                    if (!StringUtils.IsNullOrEmpty(jobj))
                    {
                        if (jobj.ContainsKey("status") && (jobj.GetValue("status") + "").Equals("0"))
                        {
                            Log.Debug("syntime request - success.");
                            try
                            {
                                object result = jobj["result"];
                                if (StringUtils.IsNullOrEmpty(result) || result.ToString().Trim().Equals("[]"))
                                {
                                    Log.Debug("syntime request - no data.");
                                    return;
                                }
                                Newtonsoft.Json.Linq.JArray jsonArray = new Newtonsoft.Json.Linq.JArray();
                                try
                                {
                                    jsonArray = Newtonsoft.Json.Linq.JArray.FromObject(result);
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        jsonArray.Add(Newtonsoft.Json.Linq.JObject.FromObject(result));
                                    }
                                    catch (Exception) { }
                                }
                                if (jsonArray == null || jsonArray.Count == 0)
                                {
                                    Log.Debug("syntime request - data error.");
                                    return;
                                }
                                Newtonsoft.Json.Linq.JObject jo = null;
                                // Named i2 because the retry counter i is still in scope, and C#
                                // does not allow a second i inside it.
                                for (int i2 = 0; i2 < jsonArray.Count; i2++)
                                {
                                    jo = Newtonsoft.Json.Linq.JObject.FromObject(jsonArray[i2]);
                                    if (!StringUtils.IsNullOrEmpty(jo))
                                    {
                                        if (jo.ContainsKey("t"))
                                        {
                                            try
                                            {
                                                Log.Debug("syntime get t. " + (jo["t"] + ""));
                                                WebUserHandler.ClientCallTime = StringUtils.ParseLong((jo["t"] + ""), WebUserHandler.ClientCallTime);
                                                WebUserHandler.SynClientCallTime = true;
                                                // Stops at the first entry whose t parses without an
                                                // exception; if ParseLong throws, the catch logs it
                                                // and the loop tries the next entry.
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                Log.Error("syntime t error. ", ex);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error("syntime response data - Exception. " + ex.ToString());
                            }
                            // A successful status returns here, so the branch below runs only when
                            // status is missing or not 0.
                            return;
                        }
                        else
                        {
                            if (jobj.ContainsKey("message"))
                            {
                                Log.Error("syntime request failed. " + (jobj["message"] + ""));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("syntime request - Exception. " + ex.ToString());
                }
            }
        }
    }
}
