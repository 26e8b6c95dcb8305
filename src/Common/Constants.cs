/*
 * Holds the process-wide static settings of the client. These are fixed message, command and
 * default-value codes; storage paths built from the user's application-data, documents and install
 * folders; and server endpoint URLs that start at production values. InitEnvParam is the startup
 * step that must run before the endpoint fields are relied on. It makes sure a device id and a
 * patched registry file exist, reads the test level and international flag, picks the server
 * domain, rebuilds every endpoint from it, registers the server address for connectivity checks
 * and prunes the web cache. Later callers build web links and API parameter JSON from the device
 * id, the settings-file version, the current language and a session string. InitSessParam creates
 * that session string on demand, and GetClientSessionId can restore the id from the encrypted copy
 * kept through ConfigSetting.
 */
using CefSharp;
using CefSharp.WinForms;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using RenvoTro.Manager;
using RenvoTro.Model;
using RenvoTro.Utils;
using RenvoTro.View;
using RenvoTro.ViewModel;
using Path = System.IO.Path;

namespace RenvoTro.Common
{
    /// <summary>
    /// All members are static, so mutable fields such as the endpoint URLs, SessionId, SessStr and
    /// USE_BROWSER are shared by the whole process and are read and written here without any
    /// locking.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Sent as pid in GetWebURLWithParams and as productId in GetAPIParams.
        /// </summary>
        public static int PRODUCT_ID = 24;

        //程序名字
        private const String SOFTWARE_NAME = "RenvoTro";//全球唯一
        public const String PROCESS_NAME = "RenvoTro";//全球唯一
        public const String PROCESS_NAME_IOS = "RenvoTro_IOS";//苹果工作进程
        public const String SOFT_INTERNATIONAL_NAME = "TC Display";//国际化软件名称

        public const String PC_NAME = "SIGMA-PC";//中、英文版本都用这个

        //是否国际化
        public static bool INTERNATIONAL = false;

        // 是否为开发者模式 连续按5次退出按钮打开或关闭开发者模式 关闭程序后重置闭开发者模式
        public static int MAX_LOG_SIZE = 104857600;
        /// <summary>
        /// Starts false on every launch and is not loaded from any file here, so developer mode
        /// lasts only for the current process.
        /// </summary>
        public static Boolean DEVELOP_MODE = false;
        public static int DEVELOP_MODE_COUNT = 5;
        public static int HTTP_POST_TIMEOUT = 30000;//30s 超时
        
        public static int MAIN_WND_DEF_W = 760;
        public static int MAIN_WND_DEF_H = 475;
        /// <summary>
        /// Computed once when the class is first touched, as 60% of the work area; for example, a
        /// 1920 x 1040 work area gives 1152 x 624. Later changes to the work area are not picked
        /// up.
        /// </summary>
        public static int MAIN_WND_WEB_W = (int)(WindowUtils.GetWorkAreaWidth() * 0.6);
        public static int MAIN_WND_WEB_H = (int)(WindowUtils.GetWorkAreaHeight() * 0.6);

        //本地存放目录>ApplicationData
        private static String APP_DATA_FOLDER = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);//软件使用时创建目录
        /// <summary>
        /// Base directory of the running app. The install-side settings.properties and the registry
        /// template are read from its resource folder, while the writable copies live under
        /// TEMP_PATH.
        /// </summary>
        private static String APP_RUN_PATH = System.AppDomain.CurrentDomain.BaseDirectory;//软件运行时的目录

        public static String WATERMARK_DEF_COLOR = "#9BDCDCDC";

        public static String FLAG_HOSTNOTFOUND = "TCDS_HOSTNOTFOUND";

        /// <summary>
        /// Matches only lowercase hex escapes; UrlEncode uses it to uppercase the two hex digits
        /// after each %.
        /// </summary>
        public static Regex REG_URL_ENCODING = new Regex("%[a-f0-9]{2}");//用于匹配url编码中的指定字符串

        public const int DEFAULT_BACKGROUND_LISTENER_TCP_PORT = 20059;

        //按范围清除缓存中的指定缓存，以免影响主进程数据
        private static List<string> FilterDelCache = new List<string> { "Cookies" };


        public static List<NotificationWnd> NOTIFY_WNDS = new List<NotificationWnd>();

        public const string DEF_JSREQUEST_OBJ = "CefSharpRequest";

        //会话ID
        private static string SESSION_ID_STRING = "session_id";
        /// <summary>
        /// JSON property names used when InitSessParam builds the session object, so renaming them
        /// changes what the web side receives in the s parameter.
        /// </summary>
        private static string SESSION_CODE_STRING = "session_code";
        /// <summary>
        /// Plain session id, set by InitSessParam or restored by GetClientSessionId; it becomes
        /// empty after a failed InitSessParam.
        /// </summary>
        public static string SessionId { get; set; }
        /// <summary>
        /// URL-encoded JSON carrying session_id and its MD5 session_code, appended as the s
        /// parameter by GetWebURLWithParams.
        /// </summary>
        public static string SessStr { get; set; }


        public static ObservableCollection<InstalledBrowser> BROWSERS_COMBOBOX = new ObservableCollection<InstalledBrowser>();

        public static String SOFT_DEFAULT_BROWSER = "default";
        /// <summary>
        /// Starts as "default" and is replaced in InitEnvParam by the choice stored in
        /// ConfigSetting.
        /// </summary>
        public static String USE_BROWSER = SOFT_DEFAULT_BROWSER;

        //登录状态值
        public const int LOGIN_STATUS_UNLOGIN = 0;
        public const int LOGIN_STATUS_LOGINED = 1;
        public const int LOGIN_STATUS_VIP = 2;

        /* 软件控制请求码 */
        public static char REQUEST_SEPARATOR = '&';

        public static String CUSTOM_PROTOCOL_HEADER = "tcds://";
        public const string REQUEST_ACCOUNT_GET_INFO = "cmd_a=";
        public const string REQUEST_ACCOUNT_LOGOUT = "cmd_logout=";
        public const string REQUEST_REMEMBERME = "cmd_r=";
        public const string REQUEST_FORCED_OFFLINE = "cmd_offline";
        public const string REQUEST_OPEN_URL = "cmd_open=";

        /// <summary>
        /// Each browser selector begins with REQUEST_SEPARATOR so it can be appended straight after
        /// an open command, as in "cmd_open=" + url + "&amp;cmd_br=ie".
        /// </summary>
        public static string REQUEST_OPEN_URL_BY_DEFAULT = REQUEST_SEPARATOR + "cmd_br=default"; 
        public static string REQUEST_OPEN_URL_BY_IE = REQUEST_SEPARATOR + "cmd_br=ie";
        public static string REQUEST_OPEN_URL_BY_FIREFOX = REQUEST_SEPARATOR + "cmd_br=firefox";
        public static string REQUEST_OPEN_URL_BY_GOOGLE  = REQUEST_SEPARATOR + "cmd_br=google";
        public static string REQUEST_OPEN_URL_BY_EDGE    = REQUEST_SEPARATOR + "cmd_br=edge";
        public static string REQUEST_OPEN_URL_BY_360     = REQUEST_SEPARATOR + "cmd_br=360";
        
        /* 网页请求程序登出 */
        public const string WEB_CALL_JS_LOGOUT = "web_js_logout";

        /* 软件安装包目录 */
        public static string TEMP_PATH = APP_DATA_FOLDER + Path.DirectorySeparatorChar + "ValbeTec" + Path.DirectorySeparatorChar + "RenvoTro" + Path.DirectorySeparatorChar;
        /// <summary>
        /// TEMP_PATH ends with a directory separator, so each folder path derived from it also ends
        /// with one and file names can be appended directly.
        /// </summary>
        public static string LOG_PATH = TEMP_PATH + "log" + Path.DirectorySeparatorChar;
        public static string RESOURCE_PATH = TEMP_PATH + "resource" + Path.DirectorySeparatorChar;
        public static string EXE_UPDATE_PATH = TEMP_PATH + "bin" + Path.DirectorySeparatorChar;
        public const string LOG_NAME = "tcds.log";
        public const string LOG_NEW_NAME = "tcds-{0}.log";
        /// <summary>
        /// The helper executables are looked for in the per-user bin folder under TEMP_PATH, not in
        /// the install folder.
        /// </summary>
        public static string UPDATE_EXE = EXE_UPDATE_PATH + "SigmaCheckUpdate.exe";
        public static string INSTALLER_EXE = EXE_UPDATE_PATH + "SigmaInstaller.exe";

        private const string CONFIG_FILE_NAME = "Config.ini";

        //设备唯一id配置存储目录
        public static string DEVICE_CONFIG_FILE = RESOURCE_PATH + "deviceini" + Path.DirectorySeparatorChar;
        /// <summary>
        /// Per-user Config.ini; StoreComputerId creates it on first run, and the device id is read
        /// and written through ConfigSetting.
        /// </summary>
        public static string CONFIG_FILE = RESOURCE_PATH + CONFIG_FILE_NAME;

        //软件运行过程中产生的文件
        public static String APP_RUN_SETTINGS_FILE = APP_RUN_PATH + "resource" + Path.DirectorySeparatorChar + "settings.properties";
        //软件运行过程中版本控制的key
        public static String APP_RUN_SETTINGS_FILE_KEY_VERSION = "version";
        /// <summary>
        /// Keys read from the install-side settings.properties by GetVersion and GetApkVersion; a
        /// missing key gives an empty string.
        /// </summary>
        public static String APP_RUN_SETTINGS_FILE_KEY_APK_VERSION = "apk_version";
        //浏览器缓存路径
        public static String WEB_BROWSER_CACHE_PATH = TEMP_PATH + Path.DirectorySeparatorChar + "webcache";

        // 记录软件运行所需公用数据的文件
        public static String MYDOCUMENTS_PATH = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar;
        public static String SCREEN_SHOT_SAVED_FOLDER = MYDOCUMENTS_PATH + "RenvoTro" + Path.DirectorySeparatorChar + "Files" + Path.DirectorySeparatorChar + "Videos" + Path.DirectorySeparatorChar;

        // 记录软件运行所需公共注册表信息的文件
        private static string REG_FILE_NAME = "important.reg";
        /// <summary>
        /// Placeholder inside the registry template that SynInstallConfigsToTempFolder replaces
        /// with the quoted path of the running executable.
        /// </summary>
        private static string REG_FILE_SPECIAL_CHARACTERS = "##undefined##";
        /// <summary>
        /// Template shipped in the install folder. APP_TEMP_REG_FILE is the per-user copy that gets
        /// patched; the install copy itself is never written.
        /// </summary>
        public static string APP_RUN_REG_FILE = APP_RUN_PATH + "resource" + Path.DirectorySeparatorChar + REG_FILE_NAME;
        public static string APP_TEMP_REG_FILE = RESOURCE_PATH + REG_FILE_NAME;


        //测试环境
        //0=非开发测试环境, 1=测试环境1, 2=测试环境2
        public static int TEST_LEVEL = 0;
        /// <summary>
        /// The TEST_LEVEL values that select the test servers; any other value, including the
        /// default 0, selects the production server.
        /// </summary>
        private static int TEST_ENV_1 = 1;
        private static int TEST_ENV_2 = 2;
        //是否是开发、测试环境(用于是否出现检查器)
        public static bool IS_TEST = false;

        //服务地址, 通过传入不同环境环境变量设置
        //测试服务器, 开发环境
        private static string TCDS_SERVER_1 = "http://203.0.113.10:8033";
        //测试服务器, 测试环境
        private static string TCDS_SERVER_2 = "http://10.11.0.166:8033";
        /// <summary>
        /// Production domain, and also the value the field initializer gives
        /// SIGMA_REPORT_SERVER_DOMAIN, so the endpoint URLs point here until InitEnvParam runs.
        /// </summary>
        private static string TCDS_SERVER = "https://tcds.cn.example";

        private static string TCDS_SERVER_INTERNATIONAL_1 = "https://tcmirror-global-test.example";
        private static string TCDS_SERVER_INTERNATIONAL_2 = "https://tcmirror-global-test.example";
        private static string TCDS_SERVER_INTERNATIONAL   = "https://renvotro-global.example";
        //当前服务地址, 通过国际化和环境变量计算出的SERVER
        public static string SIGMA_REPORT_SERVER_DOMAIN = TCDS_SERVER;

        //较新版本的安装包下载地址
        public static string APK_DOWNLOAD_URL = "https://download.cn.example/tcds/?t=source&o=android";


        /// <summary>
        /// Used by GetFAQURL: the first link for simplified Chinese, the second as a format string
        /// whose {0} takes the language code.
        /// </summary>
        private static string FAQ_URL = "https://www.cn.example/tcds/qa/";
        private static string FAQ_INTERNATIONAL_URL = "https://www.example/{0}/renvotro/qa/";
        //登录页面
        public static string IndexUrl = SIGMA_REPORT_SERVER_DOMAIN + "/CenterIndex";
        //购买页面
        public static string BuyVipUrl = SIGMA_REPORT_SERVER_DOMAIN + "/CenterIndex";
        //获取用户VIP信息页面
        public static string UserVipUrl = SIGMA_REPORT_SERVER_DOMAIN + "/api.GetVipInfo";
        //用户登出页面
        public static string UserLogoutUrl = SIGMA_REPORT_SERVER_DOMAIN + "/api.UserLogout";
        //连接成功上报
        public static string ReportStartSuccUrl = SIGMA_REPORT_SERVER_DOMAIN + "/api.ReportStartSuccess";
        //获取活动
        public static string ImportantMsgUrl = SIGMA_REPORT_SERVER_DOMAIN + "/api.GetImportantMsg";

        //Mirror status event
        public const int MW_SINK_ON_LINE = 0;
        public const int MW_SINK_OFF_LINE = 1;
        public const int MW_VIDEO_SIZE_CHANGE = 2;
        public const int MW_VIDEO_QUALITY_CHANGE = 3;
        public const int MW_VIDEO_DEVICE_ID = 4;
        public const int MW_ERROR = 5;

        public const int WM_SIZE = 0x0005; //改变大小 
        public const int WM_SIZING = 0x214; //正在改变大小 
        public const int WM_SIZE_START = 0x231; //开始改变大小 
        public const int WM_SIZE_END = 0x232; //结束改变大小 

        /// <summary>
        /// Compared against window messages and WM_SYSCOMMAND parameters, so these entries must
        /// keep their exact numbers.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        //禁用系统最大化
        public const int MF_REMOVE = 0x1000;
        //The following are message id
        public const int WM_NCPAINT = 0x0085;
        public const int WM_NCACTIVATE = 0x0086;
        public const int WM_NCCREATE = 0x0081;
        //The following are 3.1 specif
        public const int SC_RESTORE = 0xF120;
        public const int SC_MOVE = 0xF010;
        public const int SC_CLICK = 0xF012;
        public const int SC_SIZE = 0xF000;
        //The following are for "NoTitle"
        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_CLOSE = 0xF060;
        public const int WM_NCLBUTTONDBLCLKMAX = 0xF032;
        public const int WM_NCLBUTTONDBLCLKRESTORE = 0xF122;

        //TaskBar Hide
        public const int WM_GETMINMAXINFO = 0x24;
        public const int WM_WINDOWPOSCHANGED = 0x0047;

        //鼠标双击
        public const int WM_NCLBUTTONDOWN = 0x00A1;
        public const int WM_NCLBUTTONUP = 0x00A2;

        //窗口获取焦点消息
        public const int WM_SETFOCUS = 0x7;
        //窗口失去焦点消息
        public const int WM_KILLFOCUS = 0x8;

        //Web消息
        public const int WM_WEB_MSG = 0x9112;

        /// main window operation
        public const int VM_CHANGE_UI = 1;
        public const int VM_OPEN_SETTING = 2;
        public const int VM_CHANGE_MOBILE = 3;
        public const int VM_CHANGE_SETTINGS = 4;
        
        /// view message type
        public const int V_OPEN_EDITBOX = 0xA001;
        /// <summary>
        /// View message codes are grouped by high byte: 0xA0xx for edit boxes and popups, 0xB0xx
        /// for window and state changes, 0xC0xx for screen flags and setting changes, 0xD0xx for
        /// page switches. 0xB010 follows 0xB009 because the sequence counts in hex.
        /// </summary>
        public const int V_CLOSE_EDITBOX = 0xA002;
        public const int V_REFRESH_EDITBOX = 0xA003;
        public const int V_CLOSE_POPUP = 0xA004;
        public const int V_SETTING_SHOW_OR_HIDE = 0xB001;
        public const int V_GRID_FULL_OR_NORMAL = 0xB002;
        public const int V_GRID_SHOW_OR_HIDE = 0xB003;
        public const int V_WND_SHOW_OR_HIDE = 0xB004;
        public const int V_WND_CLOSE = 0xB005;
        public const int V_VIP_STATUS_CHANGED = 0xB006;
        public const int V_LOGINSTATE_CHANGE = 0xB007;
        public const int V_FULL_CHANGE = 0xB008;
        public const int V_CLOSE_BACK_TO_CONNECT = 0xB009;
        public const int V_WEB_CALL_JS = 0xB010;
        public const int V_FULL_SCREEN_FLAG = 0xC001;// 0xC000前二位10表示全屏
        public const int V_RECORD_SCREEN_FLAG = 0xC002;// 0xC000前二位10表示录制
        public const int V_PAUSE_SCREEN_FLAG = 0xC003;// 0xC000前二位10表示画面暂停

        /* sound flag */
        public const int SOUND_START_CONNECT = 1;
        public const int SOUND_PAUSE = 2;
        public const int SOUND_RESTORE = 3;
        public const int SOUND_DIS_CONNECT = 4;

        /* setting changed */
        public const int V_SETTING_CHANGE_RESOLUTION = 0xC004;
        public const int V_SETTING_CHANGE_QUALITY = 0xC005;
        public const int V_SETTING_CHANGE_SOUND_MODE = 0xC006;
        public const int V_PAUSE_SOUND_FLAG = 0xC007;
        public const int V_SETTING_CHANGE_WATERMARK = 0xC008;
        public const int V_SETTING_CHANGE_ENABLE = 0xC009;
        
        public const int V_SETTING_PAUSE_SOUND_FLAG = 0xC010;
        public const int V_SETTING_SAVE_PAUSE_SOUND_FLAG = 0xC011;
        public const int V_SETTING_CHANGE_LANG = 0xC012;
        public const int V_SETTING_CHANGE_WATER_MASK_FLAG = 0xC013;
        public const int V_SETTING_CHANGE_DECODING_MODE = 0xC014;
        public const int V_SETTING_CHANGE_BRIGHTNESS = 0xC015;//亮度
        public const int V_SETTING_CHANGE_SATURATION = 0xC016;//饱和度
        public const int V_SETTING_CHANGE_CONTRAST = 0xC017;//对比度
        public const int V_SETTING_SOUND_MODE_CLOSE_WND = 0xC018;//关闭setting窗口以执行混音
        public const int V_SETTING_HIDE_BORDER = 0xC019;//隐藏边框
        public const int V_SETTING_CHANGE_WATER_MASK_COLOR = 0xC020;//水印颜色
        public const int V_SETTING_CHANGE_FPS = 0xC021;//帧率 20~120

        //Change Page
        public const int V_CHANGE_PAGE = 0xD001;
        public const int V_CHANGE_PAGE_MAIN = 0xD002;//切换主页
        public const int V_CHANGE_PAGE_DOWNLOAD = 0xD003;//切换下载页
        public const int V_CHANGE_PAGE_HELP = 0xD004;//切换帮助页
        public const int V_CHANGE_PAGE_BROWSER_LOGIN = 0xD005;//切换浏览器登录
        public const int V_CHANGE_PAGE_BROWSER_BUY = 0xD006;//切换浏览器购买
        public const int V_CHANGE_PAGE_IOS_MIRROR = 0xD007; //切换屏幕流转

        public const int V_MOBILE_CHANGE_SHOW_NAME = 0xF001;

        /// <summary>
        /// Defaults for the mirror settings. The VIP variants are the alternate starting values for
        /// brightness, saturation and contrast.
        /// </summary>
        public const int DEFAULT_RESOLUTION_VAL = 480;//默认480
        public const int DEFAULT_QUALITY_VAL = 1;//默认标清1
        public const int DEFAULT_SOUND_MODE_VAL = 0;//默认声音文件 2是系统声音
        public const int DEFAULT_DECODING_MODE_VAL = 0;//默认软解码 1是硬解码2core3core+default4default+raw
        public const int DEFAULT_BRIGHTNESS_VAL = 0;//默认亮度0
        public const int DEFAULT_BRIGHTNESS_VIP_VAL = 5;//默认亮度, 会员5
        public const int DEFAULT_SATURATION_VAL = 0;//默认饱和度0
        public const int DEFAULT_SATURATION_VIP_VAL = 5;//默认饱和度, 会员5
        public const int DEFAULT_CONTRAST_VAL = 0;//默认对比度0
        public const int DEFAULT_CONTRAST_VIP_VAL = 8;//默认对比度
        public const bool DEFAULT_WATER_MASK_SHOW_VAL = true;//默认水印显示
        public const bool DEFAULT_SOUND_OPENED_VAL = false;//默认声音关闭
        /// <summary>
        /// The default frame rate equals the minimum, so a fresh setting starts at the low end of
        /// the 20 to 120 range.
        /// </summary>
        public const int DEFAULT_FPS_VAL = 20;//默认帧率
        public const int DEFAULT_FPS_MIN_VAL = 20;//帧率最小值
        public const int DEFAULT_FPS_MAX_VAL = 120;//帧率最大值

        //指令控制
        public const int CMD_QUALITY = 1;
        public const int CMD_RESOLUTION = 2;
        public const int CMD_FPS = 3;

        /// <summary>
        /// Millisecond timestamp of the last InitSessParam attempt. 0 means it has not run yet, and
        /// InitSessParam uses this value to ignore repeat calls within 5 seconds.
        /// </summary>
        private static long initSessStart = 0;

        public static void InitEnvParam()
        {
            // Runs first so that a device id exists before GetComputerId is used to build URLs or
            // API parameters.
            StoreComputerId();
            // Runs before ConfigSetting.GetInternational so that the INTERNATIONAL value copied
            // from the install settings file is the one read below.
            SynInstallConfigsToTempFolder();

            // Reads TEST_LEVEL from the user's environment, with 0 as the fallback passed to
            // ParseInt. For example, TEST_LEVEL=2 with INTERNATIONAL false selects TCDS_SERVER_2
            // and sets IS_TEST.
            TEST_LEVEL = StringUtils.ParseInt(Environment.GetEnvironmentVariable("TEST_LEVEL", EnvironmentVariableTarget.User), 0);
            INTERNATIONAL = ConfigSetting.GetInternational();
            BROWSERS_COMBOBOX = BrowserUtils.GetBrowsers();
            USE_BROWSER = ConfigSetting.GetDefaultBrowser();
            //决定当前服务地址, 由国际化, 环境变量, int 默认值进行组合决定
            if (INTERNATIONAL)
            {
                //国际化
                if (TEST_LEVEL == TEST_ENV_1) {
                    SIGMA_REPORT_SERVER_DOMAIN = TCDS_SERVER_INTERNATIONAL_1;
                    IS_TEST = true;
                }
                else if (TEST_LEVEL == TEST_ENV_2) {
                    SIGMA_REPORT_SERVER_DOMAIN = TCDS_SERVER_INTERNATIONAL_2;
                    IS_TEST = true;
                }
                else {
                    SIGMA_REPORT_SERVER_DOMAIN = TCDS_SERVER_INTERNATIONAL;
                    IS_TEST = false;
                }
            }
            else
            {
                if (TEST_LEVEL == TEST_ENV_1) {
                    SIGMA_REPORT_SERVER_DOMAIN = TCDS_SERVER_1;
                    IS_TEST = true;
                }
                else if (TEST_LEVEL == TEST_ENV_2) {
                    SIGMA_REPORT_SERVER_DOMAIN = TCDS_SERVER_2;
                    IS_TEST = true;
                }
                else {
                    SIGMA_REPORT_SERVER_DOMAIN = TCDS_SERVER;
                    IS_TEST = false;
                }
            }
            //通过服务地址组合出其它服务地址
            IndexUrl = SIGMA_REPORT_SERVER_DOMAIN + "/CenterIndex";
            BuyVipUrl = SIGMA_REPORT_SERVER_DOMAIN + "/CenterIndex";
            UserVipUrl = SIGMA_REPORT_SERVER_DOMAIN + "/api.GetVipInfo";
            UserLogoutUrl = SIGMA_REPORT_SERVER_DOMAIN + "/api.UserLogout";
            ReportStartSuccUrl = SIGMA_REPORT_SERVER_DOMAIN + "/api.ReportStartSuccess";
            ImportantMsgUrl = SIGMA_REPORT_SERVER_DOMAIN + "/api.GetImportantMsg";

            //由网络地址得到网址ip,添加到监控列表里
            InternetCheckHelper.AddInternetUrls(GetServerIp(IndexUrl));
            // Prunes the web cache on every start; see ClearInvalidBrowserCache for which entries
            // survive.
            ClearInvalidBrowserCache(WEB_BROWSER_CACHE_PATH);
        }

        /// <summary>
        /// Builds a page link that carries client context. Any existing query is dropped first, so
        /// "base?x=1" becomes "base", and then the parameters are appended starting with "?p=tcds".
        /// Only SessStr is pre-encoded; account, version, language and device id are appended as
        /// they are.
        /// </summary>
        public static string GetWebURLWithParams(String url)
        {
            char suffix = '?';
            // Split on '?' always returns at least one element, so urls[0] is the text before the
            // first '?' and everything after it is discarded.
            if (url.Contains(suffix.ToString())) {
                string[] urls = url.Split(suffix);
                if (urls.Length > 0) {
                    url = urls[0];
                }
            }
            // Creates the session string lazily. If InitSessParam is throttled or fails, s is
            // appended empty.
            if (StringUtils.IsNullOrEmpty(SessStr))
            {
                InitSessParam();
            }
            url += "?p=tcds";
            // Millisecond timestamp, which makes each generated link different.
            url += "&t=" + TimeUtils.GetCurrentTimeMillis();
            url += "&account=" + WebUserHandler.Account;
            url += "&version=" + GetVersion();
            url += "&pid=" + PRODUCT_ID;
            url += "&language=" + LanguageUtils.GetCurrentLanguage();
            // bool.ToString gives "True" or "False", so ToLower yields "true" or "false".
            url += "&international=" + INTERNATIONAL.ToString().ToLower();
            url += "&deviceid=" + GetComputerId();
            url += "&s=" + SessStr;

            return url;
        }

        public static string GetBuyURLWithParams(String url)
        {
            // Same link as GetWebURLWithParams, with the a=open_buy flag appended at the end.
            return GetWebURLWithParams(url) + "&a=open_buy";
        }

        //API调用前置条件校验参数
        public static string GetAPIParams()
        {
            // Built by string concatenation, so every value, including the numeric product id, is
            // sent as a JSON string; productId comes out as "24" in quotes.
            return "{"
                + "\"deviceId\":\"" + GetComputerId() +"\""
                + ", \"version\":\"" + GetVersion() + "\""
                + ", \"language\":\"" + LanguageUtils.GetCurrentLanguage() + "\""
                + ", \"international\":\"" + INTERNATIONAL.ToString().ToLower() + "\""
                + ", \"productId\":\"" + PRODUCT_ID + "\""
                + "}";
        }

        /**
         * 为了保证客户端启动时自定义协议绑定指定的路径
         * 将软件程序目录里的注册表文件内容拷贝到本地，同步注册表信息
         * 用于css指定国家化的问题
         */
        private static void SynInstallConfigsToTempFolder()
        {
            // Steps run in order: copy the INTERNATIONAL setting, make sure the per-user registry
            // copy exists, then patch its placeholder. A missing install template stops the method
            // after the first step.
            try
            {
                PropertyOper operSet = new PropertyOper(APP_RUN_SETTINGS_FILE);
                if (operSet.ContainsKey("INTERNATIONAL"))
                {
                    //保存国际化值, 20220714 用于安装包加载css指定到对应环境图标的问题
                    ConfigSetting.SetInternational(operSet["INTERNATIONAL"].ToString());
                }

                if (!File.Exists(APP_RUN_REG_FILE))
                {
                    Log.Error("The registration file of the software installation directory is missing!");
                    return;
                }

                if (!File.Exists(APP_TEMP_REG_FILE))
                {
                    // Copied only when the per-user file is absent, so an existing copy is kept
                    // even if the install template changes.
                    FileUtils.FileCopy(APP_RUN_REG_FILE, APP_TEMP_REG_FILE);
                }

                var fileContent = FileUtils.ReadFile(APP_TEMP_REG_FILE);
                // Patched only once. After the write the placeholder is gone, so later runs leave
                // the stored executable path as it is.
                if (fileContent.Contains(REG_FILE_SPECIAL_CHARACTERS))
                {
                    string fileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                    // Backslashes are doubled and quotes written as \" because .reg string values
                    // use backslash escaping. The result has the form \"C:\\dir\\app.exe\" \"%1\",
                    // where %1 is the argument placeholder that Windows fills in when it launches
                    // the command.
                    fileName = fileName.Replace("\\", "\\\\");
                    fileContent = fileContent.Replace(REG_FILE_SPECIAL_CHARACTERS, "\\\"" + fileName + "\\\" \\\"%1\\\"");
                    FileUtils.WriteFile(APP_TEMP_REG_FILE, fileContent);
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and not rethrown, so startup continues without a patched
                // registry file.
                Log.Error("Syn system file error. " + e.ToString());
            }
        }



        /**
         * 根据域名得到服务器地址ip
         */
        public static string GetServerIp(string url)
        {
            var ip =  "0.0.0.0";
            try {
                // Developer-tools URLs get a fixed placeholder without any lookup.
                if (url.StartsWith("chrome-devtools")) {
                    Log.Warning("In debug tool mode.");
                    return "9.9.9.9";
                }
                Uri Url = new Uri(url);
                var host = Url.Host;
                IPAddress tempIP;
                // A host that is already an IP literal is returned as is, without a DNS query.
                if (IPAddress.TryParse(host, out tempIP))
                {
                    ip = host;
                }
                else
                {
                    var ipHost = Dns.GetHostEntry(Url.Host);
                    if (ipHost != null && ipHost.AddressList != null && ipHost.AddressList.Length > 0)
                    {
                        // Takes the first resolved address, which may be IPv4 or IPv6 depending on
                        // the order the resolver returns.
                        ip = ipHost.AddressList[0].ToString();
                    }
                }
            }
            catch (SocketException e) {
                if (e.ErrorCode == 11001) { // 11001——错误表示 Host not found
                    return FLAG_HOSTNOTFOUND;
                }
            }
            return ip;
        }

        /// <summary>
        /// Reads the settings file on every call, with no caching. It returns an empty string when
        /// the file or the key is missing, or when reading fails.
        /// </summary>
        public static string GetVersion()
        {
            string ver = "";
            try
            {
                if (File.Exists(APP_RUN_SETTINGS_FILE))
                {
                    PropertyOper operSet = new PropertyOper(APP_RUN_SETTINGS_FILE);
                    if (operSet.ContainsKey(APP_RUN_SETTINGS_FILE_KEY_VERSION))
                    {
                        ver = operSet.getProperty(APP_RUN_SETTINGS_FILE_KEY_VERSION, "");
                    }
                    operSet = null;
                }
            }
            catch (Exception e)
            {
                Log.Error("Get current version error.  " + e.ToString());
            }
            return ver;
        }

        /// <summary>
        /// Same lookup as GetVersion, but for the apk_version key.
        /// </summary>
        public static string GetApkVersion()
        {
            string ver = "";
            try
            {
                if (File.Exists(APP_RUN_SETTINGS_FILE))
                {
                    PropertyOper operSet = new PropertyOper(APP_RUN_SETTINGS_FILE);
                    if (operSet.ContainsKey(APP_RUN_SETTINGS_FILE_KEY_APK_VERSION))
                    {
                        ver = operSet.getProperty(APP_RUN_SETTINGS_FILE_KEY_APK_VERSION, "");
                    }
                    operSet = null;
                }
            }
            catch (Exception e)
            {
                Log.Error("Get current version error.  " + e.ToString());
            }
            return ver;
        }

        /**
         * 获取设备唯一ID
         */
        public static string GetComputerId()
        {
            // Returns the id stored by StoreComputerId. If none is stored, a fixed built-in
            // fallback id is returned, so URLs and API parameters never carry an empty deviceid.
            string idp = ConfigSetting.GetUniqueCode();
            if (StringUtils.IsNullOrEmpty(idp))
            {
                idp = "{XXXXX-31A7-42D3-8937-7D6DE63468E9}_C18E60533CFEE0E300211A593D3592BF";
            }
            return idp;
        }

        /**
         * 写入计算机唯一ID，id存储的位置发生了改变，需要考虑之前而今id如何同步
         * 这个问题有很大的问题，读写资源目录下配置目录，经常出现下载的控件没有权限写文件，导致程序一直异常
         */
        private static void StoreComputerId()
        {
            // Handles three cases: no config file, so it creates the folder and file and stores a
            // new id; the file exists with an empty id, so it replaces the id; the file exists
            // without the key, so it adds one. A non-empty stored id is never regenerated.
            string path = CONFIG_FILE;
            if (!File.Exists(path))
            {
                if (!Directory.GetParent(path).Exists)
                {
                    Directory.CreateDirectory(Directory.GetParent(path).FullName);
                }
                var id = DeviceIdentifier.Value();
                Log.Info("File.NotExists - Store computer Add id " + id + ".");
                // Close releases the FileStream handle from File.Create at once and leaves the
                // file empty.
                File.Create(path).Close();
                ConfigSetting.SetUniqueCode(id);
            }
            else
            {
                if (ConfigSetting.ContainsUniqueCode())
                {
                    if (StringUtils.IsNullOrEmpty(ConfigSetting.GetUniqueCode()))
                    {
                        var id = DeviceIdentifier.Value();
                        ConfigSetting.SetUniqueCode(id);
                        Log.Info("File.Exists - Store computer Update id " + id + ".");
                    }
                }
                else
                {
                    var id = DeviceIdentifier.Value();
                    ConfigSetting.SetUniqueCode(id);
                    Log.Info("File.Exists - Store computer Add id " + id + ".");
                }
            }
        }

        /// <summary>
        /// Creates an empty file, and its parent folder if needed, only when the file is missing.
        /// An existing file is left untouched, and no id is written.
        /// </summary>
        public static void CreateDeviceIdConfig(string path) {
            if (!File.Exists(path))
            {
                if (!Directory.GetParent(path).Exists)
                {
                    Directory.CreateDirectory(Directory.GetParent(path).FullName);
                }
                File.Create(path).Close();
            }
        }

        //清除缓存中无效的浏览器缓存信息
        private static void ClearInvalidBrowserCache(String dir)
        {
            // Recursive pass. At each level a file is deleted unless its name without extension is
            // in FilterDelCache, so Cookies or Cookies.db is kept. Directories and kept files go
            // to a nested call; for a kept file Directory.Exists is false there, so nothing
            // happens to it. An exception is caught at the level where it occurs, and the parent
            // moves on to its next entry.
            try {
                if (Directory.Exists(dir))
                {
                    string[] filenames = Directory.GetFileSystemEntries(dir);
                    foreach (string file in filenames)
                    {
                        if (File.Exists(file) && !FilterDelCache.Contains(Path.GetFileNameWithoutExtension(file))) {
                            File.Delete(file);
                        } else {
                            ClearInvalidBrowserCache(file);
                        }
                    }
                    // Only the root cache folder itself is kept. Every subdirectory is removed
                    // whole by a recursive Directory.Delete once its own pass ends.
                    if (!WEB_BROWSER_CACHE_PATH.Equals(dir)) {
                        Directory.Delete(dir, true);
                    }
                }
            }
            catch (Exception) {
                
            }
        }

        //初始化会话ID，用于和WEB通讯交互传递参数
        public static void InitSessParam()
        {
            try
            {
                // Throttle: a call within 5000 ms of the last start returns without changes,
                // leaving SessionId and SessStr as they were, possibly empty.
                if (initSessStart != 0L && TimeUtils.GetCurrentTimeMillis() - initSessStart < 5000L) {
                    return;
                }
                // The timestamp is recorded before the work, so a failed attempt also blocks
                // retries for 5 seconds.
                initSessStart = TimeUtils.GetCurrentTimeMillis();

                SessionId = DesUtils.generateString(11);
                // The new id is also stored encrypted so that GetClientSessionId can recover it
                // when SessionId is empty.
                ClientSessionIdEncryptToLocal(SessionId);

                Log.Info("InitSID.");

                JObject obj = new JObject();
                obj.Add(SESSION_ID_STRING, SessionId);
                // session_code is the lowercase MD5 of the JSON holding only session_id, such as
                // {"session_id":"abc"}. It is computed before session_code is added, so the hash
                // covers only the id.
                obj.Add(SESSION_CODE_STRING, DesUtils.generateMd5Str(JsonConvert.SerializeObject(obj)).ToLower());
                // The final JSON, with both fields, goes through UrlEncode so it can be appended
                // unchanged as a query value.
                SessStr = UrlEncode(JsonConvert.SerializeObject(obj), Encoding.UTF8);
            }
            catch (Exception e)
            {
                // On failure both values are cleared, so callers see empty strings rather than a
                // half-built session.
                SessionId = "";
                SessStr = "";
                Log.Error("InitSID error. " + e.ToString());
            }
        }

        // 会话ID加密存储
        public static void ClientSessionIdEncryptToLocal(string val)
        {
            try
            {
                // The stored value is the DesUtils.Encrypt output. Failures are only logged, so
                // the in-memory SessionId keeps working.
                ConfigSetting.SetKeyAndVal("SESS_ID_MD5", DesUtils.Encrypt(val));
            }
            catch (Exception e)
            {
                Log.Error("save client sid error. ", e);
            }
        }

        /// <summary>
        /// Returns the in-memory id if one is set. Otherwise it reads SESS_ID_MD5, decrypts it when
        /// it is not empty, and caches the result in SessionId; an absent entry is returned as
        /// ConfigSetting gives it.
        /// </summary>
        public static string GetClientSessionId()
        {
            if (StringUtils.IsNullOrEmpty(SessionId))
            {
                SessionId = ConfigSetting.GetStringValByKey("SESS_ID_MD5");
                if (!StringUtils.IsNullOrEmpty(SessionId))
                {
                    SessionId = DesUtils.Decrypt(SessionId);
                }
            }
            return SessionId;
        }

        //URL编码 替换%后面小写的字符
        public static string UrlEncode(string str, Encoding e)
        {
            // Null input returns null instead of throwing.
            if (str == null) {
                return null;
            }
	        // HttpUtility.UrlEncode writes a space as + and leaves * ( ) unescaped; the
	        // replacements turn these into percent escapes, so "a b(" becomes "a%20b%28".
	        string result = HttpUtility.UrlEncode(str, e).Replace("+", "%20").Replace("*", "%2A").Replace("(", "%28").Replace(")", "%29");
            // HttpUtility emits lowercase hex such as %7b, and the regex uppercases each escape to
            // %7B. Escapes made only of digits, such as %20, come out the same.
            return REG_URL_ENCODING.Replace(result, m => m.Value.ToUpperInvariant());
        }

        //URL解码 转换相应的特殊字符
        public static string UrlDecode(string str, Encoding e)
        {
            // Reverses only %7B, %22 and %7D; every other escape is left as it is.
            str = str.Replace("%7B", "{");
            str = str.Replace("%22", "\"");
            str = str.Replace("%7D", "}");
            return str;
        }



        /**
         * 获取FAQ链接
         */
        public static string GetFAQURL()
        {
            // Returns the Chinese FAQ link only when the current language equals LANGUAGE_ZH_CN;
            // any other language code is placed into the {0} slot of the international link.
            string lang = LanguageUtils.GetCurrentLanguage();
            if (LanguageUtils.LANGUAGE_ZH_CN.Equals(lang))
            {
                return FAQ_URL;
            }
            else
            {
                return String.Format(FAQ_INTERNATIONAL_URL, lang);
            }
        }
    }
}
