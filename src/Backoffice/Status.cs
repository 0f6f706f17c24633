/*
 * Request outcomes; three values reuse HTTP codes 200, 400 and 404.
 */
namespace Backoffice
{
    public enum Status
    {
        UNKNOWN_ERROR = -1,
        NO_INTERNET = 0,
        OK = 200,
        NOT_JSON = 400,
        WRONG_URL = 404,
    }
}
