using System.Data.Common;

namespace Garrovia.Rdm
{
    /// <summary>
    /// Makes the classes of this provider, as <see cref="DbProviderFactories"/> hands it out.
    /// </summary>
    public sealed class RdmProviderFactory : DbProviderFactory
    {
        /// <summary>
        /// The one factory of this provider.
        /// </summary>
        public static readonly RdmProviderFactory Instance = new RdmProviderFactory();

        private RdmProviderFactory()
        {
        }

        /// <summary>
        /// Makes an <see cref="RdmConnection"/>.
        /// </summary>
        public override DbConnection CreateConnection()
        {
            return new RdmConnection();
        }

        /// <summary>
        /// Makes an <see cref="RdmCommand"/>.
        /// </summary>
        public override DbCommand CreateCommand()
        {
            return new RdmCommand();
        }

        /// <summary>
        /// Makes an <see cref="RdmParameter"/>.
        /// </summary>
        public override DbParameter CreateParameter()
        {
            return new RdmParameter();
        }

        /// <summary>
        /// Makes an empty <see cref="RdmConnectionStringBuilder"/>.
        /// </summary>
        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new RdmConnectionStringBuilder("");
        }

        /// <summary>
        /// Makes an <see cref="RdmDataAdapter"/>.
        /// </summary>
        public override DbDataAdapter CreateDataAdapter()
        {
            return new RdmDataAdapter();
        }
    }
}
