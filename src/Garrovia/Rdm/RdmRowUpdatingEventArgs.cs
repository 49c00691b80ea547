using System.Data;
using System.Data.Common;

namespace Garrovia.Rdm
{
    /// <summary>
    /// The data of a data adapter's RowUpdating event.
    /// </summary>
    public sealed class RdmRowUpdatingEventArgs : RowUpdatingEventArgs
    {
        /// <summary>
        /// Creates the event data for a row about to be updated.
        /// </summary>
        /// <param name="row">The row to be updated.</param>
        /// <param name="command">The command that will update it.</param>
        /// <param name="statementType">The kind of statement the command runs.</param>
        /// <param name="tableMapping">The table mapping of the update.</param>
        public RdmRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(row, command, statementType, tableMapping)
        {
        }
    }
}
