using System.Data;
using System.Data.Common;

namespace Garrovia.Rdm
{
    /// <summary>
    /// The data of a data adapter's RowUpdated event.
    /// </summary>
    public sealed class RdmRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        /// <summary>
        /// Creates the event data for a row that was updated.
        /// </summary>
        /// <param name="row">The row that was updated.</param>
        /// <param name="command">The command that updated it.</param>
        /// <param name="statementType">The kind of statement the command ran.</param>
        /// <param name="tableMapping">The table mapping of the update.</param>
        public RdmRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(row, command, statementType, tableMapping)
        {
        }
    }
}
