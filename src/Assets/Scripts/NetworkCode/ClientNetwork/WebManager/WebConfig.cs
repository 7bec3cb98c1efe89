/*
 * Static network settings: buffer and size units, request limits, timeouts, retry count, gate and
 * rank server addresses, and request header names.
 */
namespace LO_ClientNetwork
{
    public static class WebConfig
    {
        public static readonly int _1KB = 1024;
        public static readonly int _1MB = _1KB * _1KB;
        /// <summary>
        /// 8 × 1024 = 8192 bytes, the chunk size used for each response read.
        /// </summary>
        public static readonly int _BUFFER_SIZE = _1KB * 8;
        public static readonly int MAX_REQUEST = 5;
        public static readonly int _1SEC = 1000;
        /// <summary>
        /// 20 × 1000 = 20000, expressed in the same unit as _1SEC.
        /// </summary>
        public static readonly int MAX_REQUEST_TIMEOUT = 20 * _1SEC;
        public static readonly int MAX_RESPONSE_TIMEOUT = 20 * _1SEC;
        public static readonly int MAX_RETRY_COUNT = 3;

        static readonly string _gateServerSetting = System.Environment.GetEnvironmentVariable("GATESERVER_IP") ?? "http://127.0.0.1";
        public static readonly string GATESERVER_IP = _gateServerSetting.Contains("://") ? _gateServerSetting : "http://" + _gateServerSetting;

        /// <summary>
        /// Defaults to 5580. A non-numeric variable makes int.Parse throw during static
        /// initialization, so the class fails to initialize.
        /// </summary>
        public static readonly int GATESERVERLIST_PORT = int.Parse(System.Environment.GetEnvironmentVariable("GATESERVER_PORT") ?? "5580");

        public static readonly string GATESERVERLIST_IP = GATESERVER_IP;

        public static readonly int GATESERVER_PORT = GATESERVERLIST_PORT;

        public static readonly string RANKSERVER_IP = "http://localhost";
        public static readonly int RANKSERVER_PORT = 8000;

        public static readonly string _REQUEST_HEADER_GAME_ID = "game_id";
        public static readonly string _REQUEST_HEADER_USER_UNIQUE_ID = "user_id";
        public static readonly string _REQUEST_HEADER_SERVICE_CHANNEL = "service_channel";
        public static readonly string _REQUEST_HEADER_LOCALE = "locale";
        public static readonly string _REQUEST_HEADER_CLIENT_VERSION = "client_version";
        public static readonly string _REQUEST_HEADER_IS_ENCRYPTED = "is_encrypted";
    }

}
