namespace Garrovia.Rdm
{
    /// <summary>
    /// Thrown when a fetch finds no more rows; its code is sNODATA.
    /// </summary>
    public class RdmNoMoreDataException : RdmException
    {
        /// <summary>
        /// Creates the exception for the end of the rows.
        /// </summary>
        public RdmNoMoreDataException()
            : base(RsqlErrorCode.sNODATA)
        {
        }
    }
}
