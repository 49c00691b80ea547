using System.Data;
using System.Data.Common;

namespace Garrovia.Rdm
{
    /// <summary>
    /// Fills a DataSet from the database through <see cref="RdmCommand"/> objects and writes its
    /// changes back.
    /// </summary>
    public sealed class RdmDataAdapter : DbDataAdapter
    {
        /// <summary>
        /// Raised before a row is written back.
        /// </summary>
        public event RdmRowUpdatingEventHandler RowUpdating;

        /// <summary>
        /// Raised after a row is written back.
        /// </summary>
        public event RdmRowUpdatedEventHandler RowUpdated;

        /// <summary>
        /// Creates an adapter with no commands.
        /// </summary>
        public RdmDataAdapter()
        {
        }

        /// <summary>
        /// Creates an adapter that fills through the given command.
        /// </summary>
        /// <param name="selectCommand">The command that selects the rows.</param>
        public RdmDataAdapter(RdmCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        /// <summary>
        /// The command that selects the rows.
        /// </summary>
        public new RdmCommand SelectCommand
        {
            get
            {
                return (RdmCommand)base.SelectCommand;
            }
            set
            {
                base.SelectCommand = value;
            }
        }

        /// <summary>
        /// The command that inserts a new row.
        /// </summary>
        public new RdmCommand InsertCommand
        {
            get
            {
                return (RdmCommand)base.InsertCommand;
            }
            set
            {
                base.InsertCommand = value;
            }
        }

        /// <summary>
        /// The command that updates a changed row.
        /// </summary>
        public new RdmCommand UpdateCommand
        {
            get
            {
                return (RdmCommand)base.UpdateCommand;
            }
            set
            {
                base.UpdateCommand = value;
            }
        }

        /// <summary>
        /// The command that deletes a deleted row.
        /// </summary>
        public new RdmCommand DeleteCommand
        {
            get
            {
                return (RdmCommand)base.DeleteCommand;
            }
            set
            {
                base.DeleteCommand = value;
            }
        }

        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new RdmRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new RdmRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            RdmRowUpdatingEventHandler handler = RowUpdating;
            if (handler != null)
            {
                handler(this, (RdmRowUpdatingEventArgs)value);
            }
        }

        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            RdmRowUpdatedEventHandler handler = RowUpdated;
            if (handler != null)
            {
                handler(this, (RdmRowUpdatedEventArgs)value);
            }
        }
    }
}
