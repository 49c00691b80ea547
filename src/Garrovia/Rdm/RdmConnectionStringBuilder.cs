using System;
using System.Data.Common;
using System.Globalization;

namespace Garrovia.Rdm
{
    /// <summary>
    /// Parses and composes the connection strings of <see cref="RdmConnection"/>. Its keys are
    /// the names of RdmConnectionStringKeys, matched without regard to case; any other key, and
    /// any value that does not parse for its key, is an ArgumentException.
    /// </summary>
    public sealed class RdmConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// Creates a builder holding the given connection string.
        /// </summary>
        /// <param name="connectionString">The connection string to parse.</param>
        public RdmConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Gets or sets the value of a key; the value is checked against the key's type.
        /// </summary>
        /// <param name="keyword">A name of RdmConnectionStringKeys, in any case.</param>
        public override object this[string keyword]
        {
            get
            {
                return base[keyOf(keyword).ToString()];
            }
            set
            {
                RdmConnectionStringKeys key = keyOf(keyword);
                if (value == null)
                {
                    Remove(key.ToString());
                    return;
                }
                string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                try
                {
                    parse(key, text);
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                    throw new ArgumentException("Invalid value '" + text + "' for " + key, "value", e);
                }
                base[key.ToString()] = text;
            }
        }

        /// <summary>
        /// The host of the RDM SQL server, or "local" for the engine in process; null when absent.
        /// </summary>
        public string Host
        {
            get
            {
                return (string)valueOf(RdmConnectionStringKeys.Host, null);
            }
            set
            {
                this[RdmConnectionStringKeys.Host.ToString()] = value;
            }
        }

        /// <summary>
        /// The port of the RDM SQL server; -1 when absent.
        /// </summary>
        public int Port
        {
            get
            {
                return (int)valueOf(RdmConnectionStringKeys.Port, -1);
            }
            set
            {
                this[RdmConnectionStringKeys.Port.ToString()] = value;
            }
        }

        /// <summary>
        /// The database to open; empty when absent.
        /// </summary>
        public string Database
        {
            get
            {
                return (string)valueOf(RdmConnectionStringKeys.Database, "");
            }
            set
            {
                this[RdmConnectionStringKeys.Database.ToString()] = value;
            }
        }

        /// <summary>
        /// The mode the database is opened in; OPEN_SHARED when absent.
        /// </summary>
        public RdmOpenMode OpenMode
        {
            get
            {
                return (RdmOpenMode)valueOf(RdmConnectionStringKeys.OpenMode, RdmOpenMode.OPEN_SHARED);
            }
            set
            {
                this[RdmConnectionStringKeys.OpenMode.ToString()] = value;
            }
        }

        /// <summary>
        /// The lock timeout in seconds; 10 when absent.
        /// </summary>
        public int LockTimeout
        {
            get
            {
                return (int)valueOf(RdmConnectionStringKeys.LockTimeout, 10);
            }
            set
            {
                this[RdmConnectionStringKeys.LockTimeout.ToString()] = value;
            }
        }

        /// <summary>
        /// Whether each statement commits itself; true when absent.
        /// </summary>
        public bool AutoCommit
        {
            get
            {
                return (bool)valueOf(RdmConnectionStringKeys.AutoCommit, true);
            }
            set
            {
                this[RdmConnectionStringKeys.AutoCommit.ToString()] = value;
            }
        }

        /// <summary>
        /// Whether read-only transactions see a snapshot; false when absent.
        /// </summary>
        public bool SnapshotMode
        {
            get
            {
                return (bool)valueOf(RdmConnectionStringKeys.SnapshotMode, false);
            }
            set
            {
                this[RdmConnectionStringKeys.SnapshotMode.ToString()] = value;
            }
        }

        /// <summary>
        /// The date separator character; '-' when absent.
        /// </summary>
        public char DateSeparator
        {
            get
            {
                return (char)valueOf(RdmConnectionStringKeys.DateSeparator, '-');
            }
            set
            {
                this[RdmConnectionStringKeys.DateSeparator.ToString()] = value;
            }
        }

        /// <summary>
        /// The date format; RDM_YYYYMMDD when absent.
        /// </summary>
        public RdmDateFormat DateFormat
        {
            get
            {
                return (RdmDateFormat)valueOf(RdmConnectionStringKeys.DateFormat, RdmDateFormat.RDM_YYYYMMDD);
            }
            set
            {
                this[RdmConnectionStringKeys.DateFormat.ToString()] = value;
            }
        }

        /// <summary>
        /// The document root of the engine in process; empty when absent.
        /// </summary>
        public string DocumentRoot
        {
            get
            {
                return (string)valueOf(RdmConnectionStringKeys.DocumentRoot, "");
            }
            set
            {
                this[RdmConnectionStringKeys.DocumentRoot.ToString()] = value;
            }
        }

        /// <summary>
        /// The TFS type of the engine in process; TfsTypeUnspecified when absent.
        /// </summary>
        public RdmTfsType TfsType
        {
            get
            {
                return (RdmTfsType)valueOf(RdmConnectionStringKeys.TfsType, RdmTfsType.TfsTypeUnspecified);
            }
            set
            {
                this[RdmConnectionStringKeys.TfsType.ToString()] = value;
            }
        }

        private static RdmConnectionStringKeys keyOf(string keyword)
        {
            try
            {
                return parseName<RdmConnectionStringKeys>(keyword ?? "");
            }
            catch (FormatException)
            {
                throw new ArgumentException("Unknown connection string key '" + keyword + "'", "keyword");
            }
        }

        private object valueOf(RdmConnectionStringKeys key, object absent)
        {
            object value;
            if (!TryGetValue(key.ToString(), out value))
            {
                return absent;
            }
            return parse(key, (string)value);
        }

        /// <summary>
        /// The typed value of a key's text; FormatException or OverflowException when it does not
        /// parse.
        /// </summary>
        private static object parse(RdmConnectionStringKeys key, string text)
        {
            switch (key)
            {
                case RdmConnectionStringKeys.Port:
                case RdmConnectionStringKeys.LockTimeout:
                    return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
                case RdmConnectionStringKeys.AutoCommit:
                case RdmConnectionStringKeys.SnapshotMode:
                    return bool.Parse(text);
                case RdmConnectionStringKeys.DateSeparator:
                    return char.Parse(text);
                case RdmConnectionStringKeys.OpenMode:
                    return parseName<RdmOpenMode>(text);
                case RdmConnectionStringKeys.DateFormat:
                    return parseName<RdmDateFormat>(text);
                case RdmConnectionStringKeys.TfsType:
                    return parseName<RdmTfsType>(text);
                default:
                    return text;
            }
        }

        private static T parseName<T>(string text) where T : struct, Enum
        {
            foreach (string name in Enum.GetNames(typeof(T)))
            {
                if (string.Equals(name, text.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return Enum.Parse<T>(name);
                }
            }
            throw new FormatException("'" + text + "' is not a name of " + typeof(T).Name);
        }
    }
}
