// Stand-in for the VALRELIO platform's data access (VALRELIO.Runtime.DataService): runs SQL through ADO.NET
// on the connection string of that name in the configuration, with its providerName.
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace VALRELIO.Runtime.DataService
{
    public class DataParameter
    {
        public string ParameterName { get; set; }

        public object Value { get; set; }
    }

    public static class GSqlDataAccess
    {
        public static DataSet SelectDataSet(string dbName, string sql, DataParameter[] parameters)
        {
            DbProviderFactory factory;
            using (DbCommand command = CreateCommand(dbName, sql, parameters, out factory))
            using (command.Connection)
            {
                DbDataAdapter adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }

        public static int ExecuteNonQuery(string dbName, string sql)
        {
            DbProviderFactory factory;
            using (DbCommand command = CreateCommand(dbName, sql, new DataParameter[0], out factory))
            using (command.Connection)
            {
                return command.ExecuteNonQuery();
            }
        }

        private static DbCommand CreateCommand(string dbName, string sql, DataParameter[] parameters, out DbProviderFactory factory)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[dbName];
            factory = DbProviderFactories.GetFactory(settings.ProviderName);
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            connection.Open();
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (DataParameter parameter in parameters)
            {
                DbParameter dbParameter = command.CreateParameter();
                dbParameter.ParameterName = parameter.ParameterName;
                dbParameter.Value = parameter.Value;
                command.Parameters.Add(dbParameter);
            }
            return command;
        }
    }
}
