/*
 * Runs SQL Server stored procedures through ADO.NET, opening a new connection for every call from
 * a connection string read once at construction. Each method builds a stored-procedure command
 * with no timeout, binds the caller's parameters and executes. It then returns rows, returned
 * parameter values or a return status. Results come back in OutputStoredProcedure, except that the
 * dictionary variant returns a bare DataTable and ExecuteStoredProcedure returns a flag. Errors
 * are logged and rethrown by all methods except the ParametriaProcesosSQL overload, which reports
 * failure as a ReturnValue of -1.
 */
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constants;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Data;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Helper
{
    public class SqlQuery : ISqlQuery
    {
        private readonly ILogger _logger;
        private readonly IConfiguration _config;
        /// <summary>
        /// Resolved once in the constructor; each call opens its own SqlConnection with it and
        /// disposes it before returning, so no connection is shared between calls.
        /// </summary>
        private readonly string _connectionString;

        public SqlQuery(ILogger<SqlQuery> logger,
            IConfiguration config)
        {
            _logger = logger;
            _config = config;
            _connectionString = _config.GetConnectionString("DefaultConnection");
        }

        public async Task<DataTable> ExecuteStoreProcedureToDataTable(string pStoredProcedure, Dictionary<string, object> pParametros)
        {
            _logger.LogTrace("ExecuteStoreProcedureToDataTable(string pStoredProcedure={0}, Dictionary<string, object> pParametros={1})", pStoredProcedure, pParametros);

            DataTable oDataTable = new DataTable();

            try
            {
                using (SqlConnection connection = new SqlConnection(_connectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand(pStoredProcedure, connection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        // Zero disables the command timeout, so long-running batch procedures wait
                        // until the server finishes instead of being cut off.
                        command.CommandTimeout = 0;

                        foreach (var parametro in pParametros)
                        {
                            command.Parameters.AddWithValue(parametro.Key, parametro.Value);
                        }

                        using var response = await command.ExecuteReaderAsync();
                        oDataTable.Load(response);
                    }
                }

                // The whole table is serialized into the trace entry, so the entry grows with the
                // number of rows returned.
                _logger.LogTrace("return: {0}", JsonConvert.SerializeObject(oDataTable));
            }
            catch (Exception ex)
            {
                // The parameters are serialized so the failing call can be reproduced from the
                // log; the bare throw then rethrows the original exception with its stack trace
                // intact.
                _logger.LogError(ex, "Error: {0}. pStoredProcedure: {1} - pParametros: {2}", ex.Message, pStoredProcedure, JsonConvert.SerializeObject(pParametros));
                throw;
            }

            return oDataTable;
        }

        /// <summary>
        /// Works like the ParametroSQL overload of ExecuteStoredProcedureOutput, but first loads
        /// the first result set into ResultadosDataTable. Each ParametroSQL supplies name, value,
        /// direction and size. Only parameters whose Direction is InputOutput are copied back into
        /// Parametros, so one declared as Output is sent but its value is not returned.
        /// </summary>
        public async Task<OutputStoredProcedure> ExecuteStoredProcedureToDataTableOutput(string pStoredProcedure, List<ParametroSQL> pParametros)
        {
            OutputStoredProcedure oOutputStoredProcedure = new OutputStoredProcedure();
            oOutputStoredProcedure.ResultadosDataTable = new DataTable();
            oOutputStoredProcedure.Parametros = new List<ParametroSQL>();

            _logger.LogTrace("pStoredProcedure:{0}, pParametros:{1}", pStoredProcedure, pParametros.ListaToString());

            try
            {
                using (SqlConnection connection = new SqlConnection(_connectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand(pStoredProcedure, connection))
                    {
                        command.CommandTimeout = 0;
                        command.CommandType = CommandType.StoredProcedure;

                        foreach (ParametroSQL oParametroSQL in pParametros)
                        {
                            command.Parameters.AddWithValue(oParametroSQL.NombreParametro, oParametroSQL.ValorParametro);
                            // The parameter is found again by name right after it is added; with a
                            // repeated name the lookup resolves to the first entry carrying it.
                            command.Parameters[oParametroSQL.NombreParametro].Direction = oParametroSQL.Direccion;
                            // Size bounds variable-length values, including how much an
                            // InputOutput parameter can carry back from the procedure.
                            command.Parameters[oParametroSQL.NombreParametro].Size = oParametroSQL.Ancho;
                        }

                        using var reader = await command.ExecuteReaderAsync();
                        oOutputStoredProcedure.ResultadosDataTable.Load(reader);

                        //Recupero Output Parameters
                        for (int i = 0; i < command.Parameters.Count; i++)
                        {
                            // Return-value and pure Output parameters are skipped; each
                            // InputOutput value comes back as a new ParametroSQL with Ancho left
                            // unset.
                            if (command.Parameters[i].Direction == ParameterDirection.InputOutput)
                            {
                                ParametroSQL oParametroSQL = new ParametroSQL();
                                oParametroSQL.NombreParametro = command.Parameters[i].ParameterName;
                                oParametroSQL.ValorParametro = command.Parameters[i].Value;
                                oParametroSQL.Direccion = command.Parameters[i].Direction;
                                oOutputStoredProcedure.Parametros.Add(oParametroSQL);
                            }
                        }
                    }

                    // Logs the input list again; the collected output values are not part of this
                    // entry.
                    _logger.LogTrace("pStoredProcedure:{0}, pParametros:{1}", pStoredProcedure, pParametros.ListaToString());
                }
            }
            catch (Exception ex)
            {
                // Only the message accompanies the exception in the log; the bare throw passes the
                // original error to the caller.
                _logger.LogError(ex, ex.Message);
                throw;
            }

            return oOutputStoredProcedure;
        }

        public async Task<OutputStoredProcedure> ExecuteStoredProcedureOutput(string pStoredProcedure, List<ParametroSQL> pParametros)
        {
            OutputStoredProcedure oOutputStoredProcedure = new OutputStoredProcedure();
            oOutputStoredProcedure.ResultadosDataTable = new DataTable();
            oOutputStoredProcedure.Parametros = new List<ParametroSQL>();

            _logger.LogTrace("pStoredProcedure:{0}, pParametros:{1}", pStoredProcedure, pParametros.ListaToString());

            try
            {
                using (SqlConnection connection = new SqlConnection(_connectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand(pStoredProcedure, connection))
                    {
                        command.CommandTimeout = 0;
                        command.CommandType = CommandType.StoredProcedure;

                        foreach (ParametroSQL oParametroSQL in pParametros)
                        {
                            command.Parameters.AddWithValue(oParametroSQL.NombreParametro, oParametroSQL.ValorParametro);
                            command.Parameters[oParametroSQL.NombreParametro].Direction = oParametroSQL.Direccion;
                            command.Parameters[oParametroSQL.NombreParametro].Size = oParametroSQL.Ancho;
                        }

                        await command.ExecuteNonQueryAsync();

                        //Recupero Output Parameters
                        for (int i = 0; i < command.Parameters.Count; i++)
                        {
                            if (command.Parameters[i].Direction == ParameterDirection.InputOutput)
                            {
                                ParametroSQL oParametroSQL = new ParametroSQL();
                                oParametroSQL.NombreParametro = command.Parameters[i].ParameterName;
                                oParametroSQL.ValorParametro = command.Parameters[i].Value;
                                oParametroSQL.Direccion = command.Parameters[i].Direction;
                                oOutputStoredProcedure.Parametros.Add(oParametroSQL);
                            }
                        }
                    }

                    _logger.LogTrace("pStoredProcedure:{0}, pParametros:{1}", pStoredProcedure, pParametros.ListaToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                throw;
            }

            return oOutputStoredProcedure;
        }

        public async Task<OutputStoredProcedure> ExecuteStoredProcedureOutput(string pStoredProcedure, List<ParametriaProcesosSQL> pParametros)
        {
            OutputStoredProcedure oOutputStoredProcedure = new OutputStoredProcedure();
            oOutputStoredProcedure.ResultadosDataTable = new DataTable();
            oOutputStoredProcedure.Parametros = new List<ParametroSQL>();

            _logger.LogTrace("pStoredProcedure:{0}, pParametros:{1}", pStoredProcedure, pParametros.ListaToString());

            try
            {
                using (SqlConnection connection = new SqlConnection(_connectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand(pStoredProcedure, connection))
                    {
                        command.CommandTimeout = 0;
                        command.CommandType = CommandType.StoredProcedure;

                        foreach (ParametriaProcesosSQL oParametroSQL in pParametros)
                        {
                            // A name without an underscore makes oArreglo[1] throw, and a
                            // non-numeric second piece makes int.Parse throw; both end in the
                            // catch block with ReturnValue -1.
                            string[] oArreglo = oParametroSQL.NombreParametro.Replace("@", "").Split("_");

                            // An empty string for an output parameter is sent as null instead of an
                            // empty value.
                            if (oParametroSQL.ValorParametro == "" && oParametroSQL.Direccion == (decimal)ParameterDirection.Output)
                            {
                                // This assignment changes the caller's ParametriaProcesosSQL
                                // object, so after the call the caller's list holds null there
                                // instead of the empty string.
                                oParametroSQL.ValorParametro = null;
                            }

                            command.Parameters.AddWithValue(oParametroSQL.NombreParametro, oParametroSQL.ValorParametro);
                            command.Parameters[oParametroSQL.NombreParametro].Size = int.Parse(oArreglo[1]);

                            switch (oArreglo[0].ToUpper())
                            {
                                case "N":
                                case "I":
                                    command.Parameters[oParametroSQL.NombreParametro].DbType = DbType.Decimal;
                                    break;
                                case "S":
                                    command.Parameters[oParametroSQL.NombreParametro].DbType = DbType.String;
                                    break;
                                case "D":
                                    command.Parameters[oParametroSQL.NombreParametro].DbType = DbType.DateTime;
                                    break;
                                default:
                                    break;
                            }

                            // Any Direccion other than Output is treated as input.
                            command.Parameters[oParametroSQL.NombreParametro].Direction = oParametroSQL.Direccion == (decimal)ParameterDirection.Output ? ParameterDirection.Output : ParameterDirection.Input;

                        }
                        //Tomo valor de Return
                        var returnParameter = command.Parameters.Add("@ReturnVal", SqlDbType.Int);
                        // Added after the loop so it sits outside the caller's list; it receives
                        // the procedure's RETURN status once the command has run.
                        returnParameter.Direction = ParameterDirection.ReturnValue;

                        await command.ExecuteNonQueryAsync();

                        //Recupero Output Parameters
                        for (int i = 0; i < command.Parameters.Count; i++)
                        {
                            // Only Output parameters are collected, which matches this overload
                            // setting every caller parameter to either Output or Input above.
                            if (command.Parameters[i].Direction == ParameterDirection.Output)
                            {
                                ParametroSQL oParametroSQL = new ParametroSQL();
                                oParametroSQL.NombreParametro = command.Parameters[i].ParameterName;
                                oParametroSQL.ValorParametro = command.Parameters[i].Value;
                                oParametroSQL.Direccion = command.Parameters[i].Direction;
                                // Decimal parameters are tagged numeric; every other type,
                                // DateTime included, is tagged as string.
                                oParametroSQL.TipoDato = command.Parameters[i].DbType == DbType.Decimal ? (int)Constantes.TipoDeDatos.TipoNumerico : (int)Constantes.TipoDeDatos.TipoString;
                                oOutputStoredProcedure.Parametros.Add(oParametroSQL);
                            }
                        }

                        //Asigno Return Value
                        oOutputStoredProcedure.ReturnValue = int.Parse(returnParameter.Value.ToString());
                    }

                    // Logs the input list after a successful call; the collected outputs and
                    // return status are not included.
                    _logger.LogTrace("pStoredProcedure:{0}, pParametros:{1}", pStoredProcedure, pParametros.ListaToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                // Failure is reported by value rather than by exception, so callers must check
                // ReturnValue. Parametros may already hold entries gathered before the failure.
                oOutputStoredProcedure.ReturnValue = -1;
            }

            return oOutputStoredProcedure;
        }

        /// <summary>
        /// Runs the procedure only for its effects, with the same ParametroSQL binding as the
        /// output methods, and reads nothing back. It returns true once the call completes; on
        /// failure the exception is logged and rethrown rather than turned into false.
        /// </summary>
        public async Task<bool> ExecuteStoredProcedure(string pStoredProcedure, List<ParametroSQL> pParametros)
        {
            _logger.LogTrace("pStoredProcedure:{0}, pParametros:{1}", pStoredProcedure, pParametros.ListaToString());

            bool oReturn = false;

            try
            {
                using (SqlConnection connection = new SqlConnection(_connectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand(pStoredProcedure, connection))
                    {
                        command.CommandTimeout = 0;
                        command.CommandType = CommandType.StoredProcedure;

                        foreach (ParametroSQL oParametroSQL in pParametros)
                        {
                            command.Parameters.AddWithValue(oParametroSQL.NombreParametro, oParametroSQL.ValorParametro);
                            command.Parameters[oParametroSQL.NombreParametro].Direction = oParametroSQL.Direccion;
                            command.Parameters[oParametroSQL.NombreParametro].Size = oParametroSQL.Ancho;
                        }

                        // Rows, output values and the return status are all ignored; only the
                        // absence of an exception counts as success.
                        await command.ExecuteNonQueryAsync();
                    }

                    oReturn = true;

                    _logger.LogTrace("pStoredProcedure:{0}, pParametros:{1}", pStoredProcedure, pParametros.ListaToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                throw;
            }

            return oReturn;
        }
    }
}
