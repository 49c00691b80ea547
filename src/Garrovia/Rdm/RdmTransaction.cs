using System;
using System.Data;
using System.Data.Common;

namespace Garrovia.Rdm
{
    /// <summary>
    /// A transaction of an <see cref="RdmConnection"/>: a read transaction for
    /// IsolationLevel.Snapshot, an update transaction for any other level.
    /// </summary>
    public sealed class RdmTransaction : DbTransaction
    {
        private RdmConnection myConnection;
        private string myName;
        private IsolationLevel myIsolationLevel;
        private bool myReadOnly;

        /// <summary>
        /// Begins the transaction in the engine.
        /// </summary>
        /// <param name="connection">The connection the transaction belongs to.</param>
        /// <param name="name">The transaction's name, or null.</param>
        /// <param name="il">The isolation level; Snapshot makes a read transaction.</param>
        public RdmTransaction(RdmConnection connection, string name, IsolationLevel il)
        {
            myConnection = connection;
            // The engine takes no null name, so an unnamed transaction goes to it as "".
            myName = (name == null) ? "" : name;
            myIsolationLevel = il;
            myReadOnly = (il == IsolationLevel.Snapshot);
            myConnection.Begin(myName, myReadOnly);
        }

        /// <summary>
        /// The connection the transaction belongs to.
        /// </summary>
        public new RdmConnection Connection
        {
            get
            {
                return myConnection;
            }
        }

        protected override DbConnection DbConnection
        {
            get
            {
                return myConnection;
            }
        }

        public override IsolationLevel IsolationLevel
        {
            get
            {
                return myIsolationLevel;
            }
        }

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        public override void Commit()
        {
            myConnection.Commit(myReadOnly);
        }

        /// <summary>
        /// Commits the transaction when the name is the one it was begun with.
        /// </summary>
        /// <param name="name">The transaction's name.</param>
        public void Commit(string name)
        {
            checkName(name);
            Commit();
        }

        /// <summary>
        /// Rolls the transaction back.
        /// </summary>
        public override void Rollback()
        {
            myConnection.Rollback(myReadOnly);
        }

        /// <summary>
        /// Rolls the transaction back when the name is the one it was begun with.
        /// </summary>
        /// <param name="name">The transaction's name.</param>
        public override void Rollback(string name)
        {
            checkName(name);
            Rollback();
        }

        private void checkName(string name)
        {
            if (!myName.Equals(name == null ? "" : name))
            {
                throw new ArgumentException("The name does not match the transaction's name", "name");
            }
        }
    }
}
