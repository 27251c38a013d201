// Stand-in for the Oracle.ManagedDataAccess client, not the real one: the Oracle database server
// cannot be had here, so these are only the members DBCommon calls, handing the work on to a local
// PostgreSQL through Npgsql. The connection string is an Npgsql one; the tables and functions are
// in db/schema.sql.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Npgsql;
using NpgsqlTypes;
using Oracle.ManagedDataAccess.Types;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Holds only the four types these calls use, while ODP.NET's OracleDbType has many more.
    /// </summary>
    public enum OracleDbType { Varchar2, Int32, Int64, Date }

    public class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection Inner;

        public OracleConnection(string connectionString) { Inner = new NpgsqlConnection(connectionString); }

        public ConnectionState State => Inner.State;
        public void Open() => Inner.Open();
        public void Close() => Inner.Close();
        public void Dispose() => Inner.Dispose();
    }

    public class OracleParameter
    {
        public string ParameterName { get; set; }
        public OracleDbType OracleDbType { get; set; }
        public object Value { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        /// <summary>The value as the PostgreSQL type that matches OracleDbType; null becomes NULL.</summary>
        internal NpgsqlParameter ToNpgsql(string name)
        {
            object value = Value == null || Value is DBNull ? DBNull.Value : OracleDbType switch
            {
                OracleDbType.Int32 => Convert.ToInt32(Value),
                OracleDbType.Int64 => Convert.ToInt64(Value),
                OracleDbType.Date => Convert.ToDateTime(Value),
                _ => Value.ToString(),
            };
            NpgsqlDbType type = OracleDbType switch
            {
                OracleDbType.Int32 => NpgsqlDbType.Integer,
                OracleDbType.Int64 => NpgsqlDbType.Bigint,
                OracleDbType.Date => NpgsqlDbType.Timestamp,
                _ => NpgsqlDbType.Varchar,
            };
            return new NpgsqlParameter(name, type) { Value = value };
        }
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
        public OracleParameter Add(string name, OracleDbType type)
        {
            var parameter = new OracleParameter { ParameterName = name, OracleDbType = type };
            Add(parameter);
            return parameter;
        }

        public OracleParameter this[string name] => this.First(p => p.ParameterName == name);
    }

    public class OracleCommand : IDisposable
    {
        internal readonly NpgsqlCommand Inner = new NpgsqlCommand();

        public OracleCommand() { }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public OracleConnection Connection { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        /// <summary>
        /// Defaults to 30 seconds in this stub, where ODP.NET defaults to 0, which means no time
        /// limit.
        /// </summary>
        public int CommandTimeout { get; set; } = 30;
        /// <summary>
        /// Never read in this stub: Text commands always bind by name and stored procedures by the
        /// order added, whereas ODP.NET binds by position unless BindByName is true.
        /// </summary>
        public bool BindByName { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        /// <summary>
        /// Text runs as given (Npgsql reads its :name placeholders). A stored procedure runs as
        /// SELECT name($1, ...) with the input parameters in the order added.
        /// </summary>
        internal NpgsqlCommand Prepare()
        {
            Inner.Connection = Connection?.Inner;
            Inner.CommandTimeout = CommandTimeout;
            Inner.Parameters.Clear();
            var inputs = Parameters.Where(p => p.Direction != ParameterDirection.ReturnValue).ToList();
            if (CommandType == CommandType.StoredProcedure)
            {
                Inner.CommandText = "SELECT " + CommandText + "(" + string.Join(", ", inputs.Select((p, i) => "$" + (i + 1))) + ")";
                inputs.ForEach(p => Inner.Parameters.Add(p.ToNpgsql("")));
            }
            else
            {
                Inner.CommandText = CommandText;
                inputs.ForEach(p => Inner.Parameters.Add(p.ToNpgsql(p.ParameterName)));
            }
            return Inner;
        }

        public object ExecuteScalar()
        {
            object result = Prepare().ExecuteScalar();
            OracleParameter returnValue = Parameters.FirstOrDefault(p => p.Direction == ParameterDirection.ReturnValue);
            if (returnValue != null)
            {
                returnValue.Value = result is short || result is int || result is long || result is decimal ? new OracleDecimal(Convert.ToDecimal(result)) : result;
            }
            return result;
        }

        public int ExecuteNonQuery()
        {
            if (CommandType == CommandType.StoredProcedure)
            {
                ExecuteScalar();
                return -1;
            }
            return Prepare().ExecuteNonQuery();
        }

        public OracleDataReader ExecuteReader() => new OracleDataReader(Prepare().ExecuteReader());

        public void Dispose() => Inner.Dispose();
    }

    public class OracleDataReader
    {
        private readonly NpgsqlDataReader inner;

        internal OracleDataReader(NpgsqlDataReader reader) { inner = reader; }

        public bool HasRows => inner.HasRows;
        public bool IsClosed => inner.IsClosed;
        public bool Read() => inner.Read();
        public bool IsDBNull(int i) => inner.IsDBNull(i);
        public object GetValue(int i) => inner.GetValue(i);
        public void Close() => inner.Close();
    }

    /// <summary>Fills as ADO.NET adapters do: a closed connection is opened and closed again.</summary>
    public class OracleDataAdapter : IDisposable
    {
        private readonly NpgsqlDataAdapter inner;

        public OracleDataAdapter(OracleCommand command) { inner = new NpgsqlDataAdapter(command.Prepare()); }

        public int Fill(DataTable table) => inner.Fill(table);
        public int Fill(DataSet dataSet, string srcTable) => inner.Fill(dataSet, srcTable);
        public void Dispose() => inner.Dispose();
    }
}

namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleDecimal
    {
        private readonly decimal value;

        public OracleDecimal(decimal value) { this.value = value; }

        public double ToDouble() => (double)value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
