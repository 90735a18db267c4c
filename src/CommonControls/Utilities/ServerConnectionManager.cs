using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities
{
    /// <summary>Connection strings, data types and the columns of a database table.</summary>
    public sealed class ServerConnectionManager
    {
        /// <summary>The data type code the import takes for a type it does not know.</summary>
        private const int DefaultDataType = 8;

        /// <summary>The data type names by their OPC variant codes.</summary>
        private static readonly Dictionary<int, string> m_DataTypes = new Dictionary<int, string>
        {
            { 2, "Short" }, { 3, "Long" }, { 4, "Float" }, { 5, "Double" }, { 7, "Date" }, { 8, "String" },
            { 11, "Boolean" }, { 16, "Char" }, { 17, "Byte" }, { 18, "Word" }, { 19, "DWord" }
        };

        private static readonly ServerConnectionManager m_Instance = new ServerConnectionManager();

        private ServerConnectionManager()
        {
        }

        public static ServerConnectionManager SingletonInstance
        {
            get { return m_Instance; }
        }

        /// <summary>The data type names a column can have.</summary>
        public IEnumerable<string> DataTypeNames
        {
            get { return m_DataTypes.Values; }
        }

        /// <summary>OLEDB for a connection string with a Provider key, else MSSQL.</summary>
        public DatabaseOptions DatabaseType(string connectionString)
        {
            DbConnectionStringBuilder builder = Parse(connectionString);
            return builder != null && builder.ContainsKey("Provider") ? DatabaseOptions.OLEDB : DatabaseOptions.MSSQL;
        }

        /// <summary>The fields of an MSSQL connection string; null when it does not parse.</summary>
        public SqlConnectionStringBuilder SetFieldsOfConnectionString(string connectionString)
        {
            try
            {
                return new SqlConnectionStringBuilder(connectionString);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>The connection string in its normal form; as given when it does not parse.</summary>
        public string SetConnectionString(DatabaseOptions databaseType, string connectionString)
        {
            DbConnectionStringBuilder builder = databaseType == DatabaseOptions.MSSQL ? SetFieldsOfConnectionString(connectionString) : Parse(connectionString);
            return builder == null ? connectionString : builder.ConnectionString;
        }

        /// <summary>The connection string without its password.</summary>
        public string RemovePassword(string connectionString, DatabaseOptions databaseType)
        {
            DbConnectionStringBuilder builder = Parse(connectionString);
            if (builder == null)
            {
                return connectionString;
            }

            builder.Remove("Password");
            builder.Remove("Pwd");
            return SetConnectionString(databaseType, builder.ConnectionString);
        }

        /// <summary>The OPC variant code of a data type name; 8 for a name it does not know.</summary>
        public int DataTypeInteger(string dataType)
        {
            foreach (KeyValuePair<int, string> pair in m_DataTypes)
            {
                if (string.Equals(pair.Value, dataType, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Key;
                }
            }

            return DefaultDataType;
        }

        /// <summary>The data type name of an OPC variant code; that of 8 for a code it does not know.</summary>
        public string DataTypeString(int dataType)
        {
            return m_DataTypes.ContainsKey(dataType) ? m_DataTypes[dataType] : m_DataTypes[DefaultDataType];
        }

        /// <summary>The columns of a table, as an empty table; any failure becomes an IdbcsException.</summary>
        public DataTable ColumnsList(DatabaseOptions databaseType, string connectionString, string table, bool schemaOnly)
        {
            try
            {
                using (DbConnection connection = databaseType == DatabaseOptions.MSSQL ? (DbConnection)new SqlConnection(connectionString) : new OleDbConnection(connectionString))
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM [" + (table ?? string.Empty).Replace("]", "]]") + "] WHERE 1 = 0";
                    connection.Open();
                    using (DbDataReader reader = command.ExecuteReader(schemaOnly ? CommandBehavior.SchemaOnly : CommandBehavior.Default))
                    {
                        DataTable columns = new DataTable();
                        columns.Locale = CommonConstants.FormatProviderCultureInfo;
                        columns.Load(reader);
                        return columns;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new IdbcsException("Columns of table " + table, ex);
            }
        }

        private static DbConnectionStringBuilder Parse(string connectionString)
        {
            try
            {
                return new DbConnectionStringBuilder { ConnectionString = connectionString };
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
