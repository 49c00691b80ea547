/*
 * Holds one error report as three strings (an error code, an SQL state and a message), set once by
 * the constructor and exposed only through read-only properties.
 */
namespace Garrovia.Rdm.Sql
{
    public class RsqlError
    {
        private string errCode;
        private string sqlState;
        private string errMessage;

        public RsqlError( string errCode, string sqlState, string errMessage )
        {
            this.errCode = errCode;
            this.sqlState = sqlState;
            this.errMessage = errMessage;
        }

        public string ErrCode { get { return errCode; } }

        public string SqlState { get { return sqlState; } }

        public string ErrMessage { get { return errMessage; } }
    }
}
