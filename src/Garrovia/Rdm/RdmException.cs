using System;
using System.Data.Common;
using Garrovia.Rdm.Sql;

namespace Garrovia.Rdm
{
    /// <summary>
    /// The exception thrown when the RDM engine, or the server that speaks for it, reports an error.
    /// It carries the engine's error code with the message and SQL state that belong to it.
    /// </summary>
    public class RdmException : DbException
    {
        private RsqlErrorCode myCode;
        private RsqlError myError;
        private string myFunction;

        /// <summary>
        /// Creates the exception for an error code.
        /// </summary>
        /// <param name="code">The engine's error code.</param>
        public RdmException(RsqlErrorCode code)
            : this(code, RsqlErrors.GetError(code), null, null)
        {
        }

        /// <summary>
        /// Creates the exception for an error code met in the named function.
        /// </summary>
        /// <param name="code">The engine's error code.</param>
        /// <param name="function">The function that met the error.</param>
        public RdmException(RsqlErrorCode code, string function)
            : this(code, RsqlErrors.GetError(code), function, null)
        {
        }

        /// <summary>
        /// Creates the exception for an error code caused by another exception.
        /// </summary>
        /// <param name="code">The engine's error code.</param>
        /// <param name="inner">The exception that caused it.</param>
        public RdmException(RsqlErrorCode code, Exception inner)
            : this(code, RsqlErrors.GetError(code), null, inner)
        {
        }

        /// <summary>
        /// Creates the exception for an error code met in the named function, asking the
        /// connection for a code that the error table lacks.
        /// </summary>
        /// <param name="rsql">The connection that met the error.</param>
        /// <param name="code">The engine's error code.</param>
        /// <param name="function">The function that met the error.</param>
        public RdmException(Rsql rsql, RsqlErrorCode code, string function)
            : this(code, RsqlErrors.GetError(rsql, code), function, null)
        {
        }

        private RdmException(RsqlErrorCode code, RsqlError error, string function, Exception inner)
            : base(error.ErrMessage + (function == null ? "" : " (" + function + ")"), inner)
        {
            myCode = code;
            myError = error;
            myFunction = function;
        }

        /// <summary>
        /// The engine's error code.
        /// </summary>
        public RsqlErrorCode RsqlErrorCode
        {
            get
            {
                return myCode;
            }
        }

        /// <summary>
        /// The message that belongs to the error code.
        /// </summary>
        public string RsqlErrorMsg
        {
            get
            {
                return myError.ErrMessage;
            }
        }

        /// <summary>
        /// The SQL state that belongs to the error code.
        /// </summary>
        public override string SqlState
        {
            get
            {
                return myError.SqlState;
            }
        }
    }
}
