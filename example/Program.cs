/*
 * Runs one demonstration against two connection strings that share a database name and open mode
 * and differ only in where the engine is. The host, port and document root come from the command
 * line, with defaults where arguments are missing. Run keeps a fixed order on each connection:
 * open, create the table, begin a transaction, insert with one reused parameterised command,
 * commit, then read the rows back.
 */
using System;
using Garrovia.Rdm;

namespace Garrovia.Rdm.Example
{
    /// <summary>
    /// Opens a connection to rdmsqld and one to the engine in process, and on each creates a
    /// table, inserts a few rows with parameters in a transaction and reads them back.
    /// Arguments: [host] [port] [document root of the engine in process].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "localhost";
            string port = args.Length > 1 ? args[1] : "21553";
            string documentRoot = args.Length > 2 ? args[2] : ".";

            // The server form names a host and port; the second string instead uses the host
            // "local" with a document root. The database and open mode are the same in both.
            Run("Host=" + host + ";Port=" + port + ";Database=example;OpenMode=OPEN_SHARED_CREAT_TRUNC");
            Run("Host=local;DocumentRoot=" + documentRoot + ";Database=example;OpenMode=OPEN_SHARED_CREAT_TRUNC");
        }

        private static void Run(string connectionString)
        {
            Console.WriteLine(connectionString);
            using (RdmConnection connection = new RdmConnection(connectionString))
            {
                connection.Open();
                new RdmCommand("create table fruit (id int primary key, name varchar(20), price decimal(6,2))", connection).ExecuteNonQuery();

                RdmTransaction transaction = connection.BeginTransaction();
                // The SQL has only ? markers, so the parameter names never appear in the statement
                // text.
                RdmCommand insert = new RdmCommand("insert into fruit values (?, ?, ?)", connection);
                // Add returns the parameter it was given, so the three handles can be kept and
                // their Value changed on each pass without looking them up again.
                RdmParameter id = insert.Parameters.Add(new RdmParameter { ParameterName = "id" });
                RdmParameter name = insert.Parameters.Add(new RdmParameter { ParameterName = "name" });
                RdmParameter price = insert.Parameters.Add(new RdmParameter { ParameterName = "price" });
                string[] names = { "apple", "banana", "cherry" };
                for (int i = 0; i < names.Length; i++)
                {
                    id.Value = i + 1;
                    name.Value = names[i];
                    // Prices grow with the row number: apple 0.75, banana 1.50, cherry 2.25.
                    price.Value = 0.75m * (i + 1);
                    insert.ExecuteNonQuery();
                }
                // The commit comes once, after all three inserts have run.
                transaction.Commit();

                // The reader is disposed before the connection, and ordinals 0, 1 and 2 follow the
                // order of the select list.
                using (RdmDataReader reader = new RdmCommand("select id, name, price from fruit order by id", connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Console.WriteLine("  " + reader.GetInt32(0) + " " + reader.GetString(1) + " " + reader.GetDecimal(2));
                    }
                }
            }
        }
    }
}
