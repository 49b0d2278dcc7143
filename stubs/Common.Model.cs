// Replaces the NEXTAS host's Common.Model assembly: the socket and the error codes.
namespace Common.Model
{
    public class SocketInfo
    {
        public int Id { get; set; }
        public int NtsId { get; set; }
    }

    public enum EnumErrorCode
    {
        NULL = 0,
        ERROR_USER_INVLID = -1,
        ERROR_CmnTestplanItem_LIST_NULL = -2,
        ERROR_CmnTestplanItem_CLASSTYPE_INVALID = -3,
        EXCEPTION_ERROR = -9
    }
}
