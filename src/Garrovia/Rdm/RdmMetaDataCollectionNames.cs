namespace Garrovia.Rdm
{
    /// <summary>
    /// The names of the schema collections that <see cref="RdmConnection.GetSchema(string)"/> gives.
    /// </summary>
    public static class RdmMetaDataCollectionNames
    {
        /// <summary>
        /// The list of the collections.
        /// </summary>
        public const string MetaDataCollections = "MetaDataCollections";

        /// <summary>
        /// The tables of the database.
        /// </summary>
        public const string Tables = "Tables";

        /// <summary>
        /// The columns of the tables.
        /// </summary>
        public const string Columns = "Columns";

        /// <summary>
        /// The keys and indexes of the tables.
        /// </summary>
        public const string Indexes = "Indexes";

        /// <summary>
        /// The columns of the keys and indexes.
        /// </summary>
        public const string IndexColumns = "IndexColumns";

        /// <summary>
        /// The foreign keys of the tables.
        /// </summary>
        public const string ForeignKeys = "ForeignKeys";

        /// <summary>
        /// The columns of the foreign keys.
        /// </summary>
        public const string ForeignKeyColumns = "ForeignKeyColumns";

        /// <summary>
        /// The data types of the engine.
        /// </summary>
        public const string DataTypes = "DataTypes";
    }
}
