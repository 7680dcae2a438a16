/*
 * Holds the shared constants: form names, log file names, the digit-encoding tables that
 * ComFunction reads by index, record and size limits, the sandbox and production submission
 * endpoints, JSON keys and status codes.
 */
namespace LorreRex
{
    public class ConstValues
    {
        public const string CurIR8A = "CurIR8A";
        public const string SupIR8A = "SupIR8A";
        public const string IR8S = "IR8S";
        public const string A8A = "A8A";
        public const string A8B = "A8B";
        public const string LogFileName = "IRASDirectSubmit.log";
        public const string DebugFileName = "IRASDirectSubmitDebug.log";
        public const string PassListName = "IRASDirectSubmitPassList.log";
        public const string FailListName =  "IRASDirectSubmitFailList.log";
        
        public const string InputType = "TEXT";

        /// <summary>
        /// Each table is indexed by digit, so all three must keep ten entries in 0 to 9 order.
        /// DecodeAmount searches them by character, and EncodeAmount reads them by digit.
        /// </summary>
        public static readonly string[] PositiveAmtInt = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

        public static readonly string[] PositiveAmtChar = { "{", "A", "B", "C", "D", "E", "F", "G", "H", "I" };

        public static readonly string[] NegativeAmtChar = { "}", "J", "K", "L", "M", "N", "O", "P", "Q", "R" };
        // 0 - {; 1 A; 2 B; 3 C; 4 D; 5 E; 6 F; 7 G; 8 H; 9 I 
        // 0 - }; 1 J; 2 K; 3 L; 4 M; 5 N; 6 O; 7 P; 8 Q; 9 R
        public const int MaxRecord = 800;
        public const int MaxDataSize = 8388608; //{ 8 mb }

        public const string APIURLSANDBOX = "https://apisandbox.iras.gov.sg/iras/sb/AISubmission/submit";
        public const string APIURL = "https://apiservices.iras.gov.sg/iras/prod/AISubmission/submit";
        /// <summary>
        /// These keys equal the ResponseParameter property names ir8a, ir8s, a8a and a8b.
        /// </summary>
        public const string JSONIR8A = "ir8a";
        public const string JSONIR8S = "ir8s";
        public const string JSONA8A = "a8a";
        public const string JSONA8B = "a8b";
        public const string WEHeader = "0";
        public const string WEDetail = "1";
        public const string WETrailer = "2";
        //Status Code 
        public const string STATUS_OK = "200";
        /// <summary>
        /// Status codes are kept as strings so they compare directly with
        /// ResponseParameter.statusCode, which is a string.
        /// </summary>
        public const string STATUS_NO_CONTENT = "204";
        public const string STATUS_MOVED = "301";
        public const string STATUS_REDIRECT = "302";
        public const string STATUS_NOT_MODIFIED = "304";
        public const string STATUS_BAD_REQUEST = "400";
        public const string STATUS_DENIED = "401";
        public const string STATUS_GONE = "410";
        public const string STATUS_REQUEST_TOO_LARGE = "413";
        public const string STATUS_SERVER_ERROR = "500";

    }
}
