/*
 * Shared constants for the backoffice layer: event type names, storage keys and paths, file naming
 * pieces, fragments for building JSON text, and HTTP request header values.
 */
namespace Backoffice
{
    public static class BackofficeConstants
    {
        /// <summary>
        /// Event type names kept as string constants, so every sender and reader matches on one
        /// spelling.
        /// </summary>
        public const string EVENT_CONNECT = "CONNECT";
        public const string EVENT_LOGIN = "LOGIN";
        public const string EVENT_USER_PROFILE = "USER_PROFILE";
        public const string EVENT_SET_LEVEL = "SET_LEVEL";
        public const string EVENT_DISCONNECT = "DISCONNECT";

        public const string EVENT_SEND_TRANSACTION = "SEND_TRANSACTION";
        public const string EVENT_TRANSACTION_RESULT = "TRANSACTION_RESULT";

        public const string EVENT_PROGRESS_START = "PROGRESS_START";
        public const string EVENT_PROGRESS_FINISH = "PROGRESS_FINISH";

        public const string EVENT_REGISTRATION = "REGISTRATION";

        public const string EVENT_PRODUCT_MOVEMENTS = "PRODUCT_MOVEMENTS";
        public const string EVENT_PURCHASE = "PURCHASE";
        public const string EVENT_DEPOSIT_TRIGGER = "DEPOSIT_TRIGGER";

        public const string UNAUTH_SID = "UNAUTH";

        /// <summary>
        /// Keys for the stored session history and its event order, followed by directory and file
        /// naming pieces.
        /// </summary>
        public const string SESSIONS_HISTORY_KEY = "BackofficeBraredexSessionHistoryKey";
        public const string SESSIONS_HISTORY_EVENT_ORDER = "BackofficeBraredexSessionHistoryEventOrder";
        public const string DIRECTORY_PATH = "backofficeBraredex";
        public const string CURRENT_TIME_FORMAT = "&current_time&";
        public const string LOG_FILE_NAME = "debuglog";
        public const string BINARY_EXTENSION = ".dat";
        public const string JSON_EXTENSION = ".json";
        /// <summary>
        /// Custom DateTime format that uses underscores in place of slashes and colons, so the
        /// result can appear in a file name; ffff adds ten-thousandths of a second, e.g. hour 14,
        /// minute 5, second 9 give 14_05_09 in the time part.
        /// </summary>
        public const string EVENT_PACK_SAVE_NAME_FORMAT = "MM_dd_yyyy_HH_mm_ss_ffff";

        public const char charOffset = 'o';

        /// <summary>
        /// Single-character JSON delimiters and an empty array literal for building JSON text piece
        /// by piece.
        /// </summary>
        public const char OPEN_PARENTHESIS = '{';
        public const char CLOSE_PARENTHESIS = '}';
        public const char OPEN_ARRAY_PARENTHESIS = '[';
        public const char CLOSE_ARRAY_PARENTHESIS = ']';
        public const string EMPTY_JSON_ARRAY = "[]";

        public const char COMMA = ',';

        /// <summary>
        /// Format strings for one JSON member, each ending in a comma: STRING_FORMAT quotes the
        /// value and NUMBER_FORMAT leaves it bare, so "level" and 5 give "level":5, with
        /// NUMBER_FORMAT and "level":"5", with STRING_FORMAT.
        /// </summary>
        public const string STRING_FORMAT = "\"{0}\":\"{1}\",";
        public const string NUMBER_FORMAT = "\"{0}\":{1},";

        public const char SLASH = '/';

        /// <summary>
        /// HTTP header names are case-insensitive, so the mixed casing across these header
        /// constants has no effect on matching.
        /// </summary>
        public const string AUTHORIZATION_HEADER = "authorization";

        public const string ACCEPT_HEADER = "Accept";
        public const string ACCEPT_VALUE = "application/json, text/plain, */*";

        public const string CONTENT_TYPE_HEADER = "Content-type";
        public const string CONTENT_TYPE_VALUE = "application/json";

        /// <summary>
        /// Taken from UnityWebRequest.kHttpVerbPOST, which holds the text POST.
        /// </summary>
        public const string POST = UnityEngine.Networking.UnityWebRequest.kHttpVerbPOST;
    }
}
