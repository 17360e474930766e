/*
 * Runs the batch program's database work by calling stored procedures through the injected
 * ISqlQuery and reshaping what they return. Step-control methods read the configuration of a step
 * and its parameter list, run the named procedure and turn its output parameters into a
 * ResultadoEjecucion. Other methods record progress, status and logs, read report, quote and date
 * data, and write quotes. Read methods build a name-to-value dictionary and either return the
 * DataTable as is or map its rows into model objects. Output-parameter calls pass a parameter list
 * and decode the returned values, often through GetParametrosOutput. Failures are logged and then
 * rethrown, folded into a ResultadoEjecucion, or swallowed in favour of a default value, depending
 * on the method.
 */
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constants;
using static Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constantes;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Helper;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Com.Zalronex.Veldafen.BatchDesatendido
{
    /// <summary>
    /// Keeps no state between calls beyond the logger and the query object given to the
    /// constructor. Every method builds its own parameter collection and result object, so calls
    /// don't depend on one another inside this class.
    /// </summary>
    public class DAO : IDAO
    {
        /// <summary>
        /// Both dependencies are get-only properties assigned once in the constructor. Every
        /// database call in the class goes through _sqlQuery.
        /// </summary>
        public ILogger<DAO> _logger { get; }
        public ISqlQuery _sqlQuery { get; }
        public DAO(ILogger<DAO> logger,
                    ISqlQuery sqlQuery)
        {
            _logger = logger;
            _sqlQuery= sqlQuery;
        }
        /// <summary>
        /// Recuperador deParametria
        /// </summary>
        /// <param name="pCodigoPaso"></param>
        /// <param name="pAvance"></param>
        /// <returns></returns> 
        public async Task<List<Parametria>> ObtenerParametriaAEjecutar(string pCodigoPaso, string pAvance)         {

            _logger.LogTrace("Codigo de Paso: {0} - Avance: {1} ", pCodigoPaso, pAvance);
            // The list starts empty and is returned empty when the procedure yields no rows. A
            // failure never reaches the return, because the catch rethrows.
            List<Parametria> lstParametria = new List<Parametria>();
            try
            {
              
                // Keys are the procedure's parameter names. Dictionary.Add throws
                // ArgumentException on a repeated key, so each name must be added only once.
                var parametros = new Dictionary<string, object>();
                parametros.Add("@codpaso_bat", pCodigoPaso);
                parametros.Add("@avance", pAvance);
                // The step code and the avance text together select the configured step rows from
                // PASOS_A_EJECUTAR.
                DataTable dt = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.PASOS_A_EJECUTAR, parametros);
                // Columns are read by position 0 through 10, so the procedure's column order is
                // the contract. For example, a third column holding "3" becomes Secuencia 3. A
                // DBNull cell turns into the empty string, and Convert.ToInt32("") throws
                // FormatException, which the catch logs and rethrows.
                foreach (DataRow row in dt.Rows)
                {
                    Parametria oParametria = new Parametria();
                    oParametria.CodigoPaso = row[0].ToString();
                    oParametria.Descripcion = row[1].ToString();
                    oParametria.Secuencia = Convert.ToInt32(row[2].ToString());
                    oParametria.SeEjecuta = Convert.ToInt32(row[3].ToString());
                    oParametria.AccionFallo= Convert.ToInt32(row[4].ToString());
                    oParametria.SeDetiene = Convert.ToInt32(row[5].ToString());
                    oParametria.TipoAccion = Convert.ToInt32(row[6].ToString());
                    oParametria.NombreStoredProcedure = row[7].ToString();
                    oParametria.StoredPreValidacion = row[8].ToString();
                    oParametria.SeEjecutaTask = Convert.ToInt32(row[9].ToString());
                    oParametria.Disponible= Convert.ToInt32(row[10].ToString());
                    lstParametria.Add(oParametria);                        
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error:{0} - Avance: {1}. Codigo de Paso: {2}", ex.Message,pAvance, pCodigoPaso);
                // A bare throw keeps the original exception and its stack trace for the caller. No
                // partial list is returned.
                throw;
            }
            _logger.LogTrace("return: {0}",lstParametria.ListaToString<Parametria>());
            return lstParametria;
        }

        /// <summary>
        /// Recuperador de parametros de los stoed procedures que luego se ejecutaran
        /// </summary>
        /// <param name="pCodigoPaso"></param>
        /// <param name="pUsuario"></param>
        /// <param name="pFechaParametro"></param>
        /// <returns></returns>
        public async Task<List<ParametriaProcesosSQL>> ObtenerParametrosSP(string pCodigoPaso, string pUsuario, DateTime? pFechaParametro)
        {

            _logger.LogTrace("Codigo de Paso: {0} - Usuario: ", pCodigoPaso, pUsuario);
            List<ParametriaProcesosSQL> lstParametriaProcesosSQL = new List<ParametriaProcesosSQL>();
            try
            {
              
                var parametros = new Dictionary<string, object>();
                parametros.Add("@codpaso_bat", pCodigoPaso);
                parametros.Add("@S_16_login", pUsuario);
                // The nullable date is passed through unchanged, so a null pFechaParametro reaches
                // the procedure as a null value.
                parametros.Add("@Fecha_parametro", pFechaParametro);
                // Each row describes one parameter of the procedure that the step will run later,
                // for example through EjecutarProcesoSqlBatch.
                DataTable dt = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.PARAMETRIA_PASOS, parametros);
                // The positions don't follow property order. Column 3 holds the literal value,
                // column 4 the value type and column 5 the direction, so reordering the
                // procedure's columns would silently swap these fields.
                foreach (DataRow row in dt.Rows)
                {
                    ParametriaProcesosSQL oParametria = new ParametriaProcesosSQL();
                    oParametria.CodigoPaso = row[0].ToString();
                    oParametria.Secuencia = Convert.ToInt32(row[1].ToString());
                    oParametria.NombreParametro = row[2].ToString();
                    oParametria.Direccion = Convert.ToInt32(row[5].ToString());
                    oParametria.TipoValor = Convert.ToInt32(row[4].ToString());
                    // The enum is cast to decimal for the comparison. Rows typed Variable get a
                    // null ValorParametro instead of the text in column 3, and every other type
                    // keeps that text as a string.
                    if (oParametria.TipoValor == (decimal)TipoValor.Variable)
                    {
                        oParametria.ValorParametro = null;
                    }
                    else
                    {
                        oParametria.ValorParametro = row[3].ToString();
                    }
                    lstParametriaProcesosSQL.Add(oParametria);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Codigo de Paso:{0} -Usuario: {1}. Error: {2}", pCodigoPaso, pUsuario, ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", lstParametriaProcesosSQL.ListaToString<ParametriaProcesosSQL>());
            return lstParametriaProcesosSQL;
        }

      
        /// <summary>
        /// Metodo que ejecuta un Stored Procedure
        /// </summary>
        /// <param name="pStoredProcedure"></param>
        /// <param name="pParametriaProcesos"></param>
        /// <param name="pSecuencia"></param>
        /// <param name="pDescripcionPaso"></param>
        /// <returns></returns>
        public async Task<ResultadoEjecucion> EjecutarProcesoSqlBatch(string pStoredProcedure, List<ParametriaProcesosSQL> pParametriaProcesos, decimal pSecuencia, string pDescripcionPaso)
        {
            // A fresh result is built on each call. Its CodigoRetorno and Mensaje are filled from
            // the procedure output, or from the exception if the call fails.
            ResultadoEjecucion oResultadoEjecucion = new ResultadoEjecucion();
            _logger.LogTrace("StoredProcedure: {0} - Parametria Procesos:{1} - Secuencia: {2} - Descripcion Paso: {3}", pStoredProcedure, pParametriaProcesos.ListaToString<ParametriaProcesosSQL>(), pSecuencia, pDescripcionPaso);
            try
            {
               
                //Se invoca la ejecucion del procedure
                OutputStoredProcedure oOutputStoredProcedure = await _sqlQuery.ExecuteStoredProcedureOutput(pStoredProcedure, pParametriaProcesos);

                // procesar resultado de la ejecucion del store
                oResultadoEjecucion.CodigoRetorno = oOutputStoredProcedure.ReturnValue;
                // Mensaje is reset to the empty string so that concatenation starts clean. Two
                // non-empty string outputs "A" then "B" give "-A." and then "-A.-B.", because each
                // value is appended as a dash, the value and a dot.
                oResultadoEjecucion.Mensaje = "";
                foreach (ParametroSQL oParametroSQL in oOutputStoredProcedure.Parametros)
                {
                    // Only output-direction entries are decoded. Input parameters echoed back in
                    // Parametros are skipped.
                    if (oParametroSQL.Direccion == ParameterDirection.Output) {
                        // TipoString is treated as message text. Any other type is read as the
                        // integer status.
                        if(oParametroSQL.TipoDato == (int)TipoDeDatos.TipoString)
                        {
                            if (oParametroSQL.ValorParametro.ToString() != "")
                            {
                                oResultadoEjecucion.Mensaje = string.Format("{0}-{1}.", oResultadoEjecucion.Mensaje, oParametroSQL.ValorParametro.ToString());
                            }
                        }else
                        {
                            // Empty values are skipped here. A non-empty value that isn't an
                            // integer makes int.Parse throw FormatException, which the catch below
                            // turns into a failure result. When several numeric outputs exist, the
                            // last one read sets CodigoStatus.
                            if (oParametroSQL.ValorParametro.ToString() != "")
                            {
                                oResultadoEjecucion.CodigoStatus = int.Parse(oParametroSQL.ValorParametro.ToString());
                            }
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "StoredProcedure: {0} - Parametria Procesos:{1} - Secuencia: {2} - Descripcion Paso: {3}. Error: {4}", pStoredProcedure, pParametriaProcesos.ListaToString<ParametriaProcesosSQL>(), pSecuencia, pDescripcionPaso, ex.Message);
                // The exception is not rethrown. Any failure, including a parse error in the loop,
                // comes back as CodigoRetorno 1 with the exception text as Mensaje. CodigoStatus
                // keeps whatever value it held when the failure happened.
                oResultadoEjecucion.CodigoRetorno = 1;
                oResultadoEjecucion.Mensaje = ex.Message;
                        
            }
            _logger.LogTrace("return: {0}", oResultadoEjecucion);
            return oResultadoEjecucion;
        }
        

        /// <summary>
        /// Marca al paso con la marca de finalizado para que el task pueda siguiente cono el paso sigurente
        /// </summary>
        /// <param name="pPaso"></param>
        /// <returns></returns>
        public async Task<bool> AvanzaProximoPaso(string pPaso)
        {
            bool blnOut = false;
            try
            {
                // This uses the ParametroSQL list form with an explicit size and direction, which
                // ExecuteStoredProcedure takes instead of a dictionary. The caller's terminal
                // comes from ExtensionMethods.GetTerminal.
                List<ParametroSQL> lstParametro = new List<ParametroSQL>();
                lstParametro.Add(new ParametroSQL("@s_15_terminal", ExtensionMethods.GetTerminal(), 50, ParameterDirection.Input));
                lstParametro.Add(new ParametroSQL("@S_100_codpaso_bat", pPaso, 50, ParameterDirection.Input));
                // The method returns the boolean from ExecuteStoredProcedure as is. Because
                // exceptions are rethrown, false reaches the caller only when that call itself
                // returns false.
                blnOut = await _sqlQuery.ExecuteStoredProcedure(STORED_PROCEDURES.AVANZA_PASO, lstParametro);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }

            _logger.LogTrace("return: {0}", blnOut);
            return blnOut;
        }

        /// <summary>
        /// Retorna el numero del ultimo paso ejecutado
        /// </summary>
        /// <returns></returns>
        public async Task<string> ObtenerNumeroUltimoPasoEjecutado()
        {
            string sOut="";
            try
            {
                // AN empty dictionary means the procedure is called with no parameters.
                var parametros = new Dictionary<string, object>();
                // PASO_A_EJECUTAR is a different constant from PASOS_A_EJECUTAR, which
                // ObtenerParametriaAEjecutar uses.
                DataTable dt = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.PASO_A_EJECUTAR, parametros);
                // Every row overwrites sOut, so the first column of the last row wins. With no
                // rows the method returns the empty string.
                foreach (DataRow row in dt.Rows)
                {
                    sOut = row[0].ToString();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", sOut);
            return sOut;
        }

        /// <summary>
        /// Checks one login against CONSTANTES.CODIGO_PROGRAMA through PERMISOS_USUARIO and returns
        /// a boolean. Failures are logged and rethrown.
        /// </summary>
        public async Task<bool> PermisoUsuario(string pUsuario)
        {
            bool bOut = false;
            _logger.LogTrace("PermisoUsuario(string pUsuario={0})", pUsuario);
            try
            {
                var parametros = new Dictionary<string, object>();
                parametros.Add("@s_8_codprg",CONSTANTES.CODIGO_PROGRAMA);
                parametros.Add("@s_16_login", pUsuario);
                DataTable dt = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.PERMISOS_USUARIO, parametros);
                // The result is true if any row's first column is exactly the text "9". The
                // comparison is ordinal and exact, so "09" or " 9" don't match. No rows gives
                // false, and the loop keeps scanning after a match.
                foreach (DataRow row in dt.Rows)
                {
                    if (row[0].ToString()== "9")
                    {
                        bOut = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}, pUsuario={1}", ex.Message, pUsuario);
                throw;
            }
            _logger.LogTrace("return: {0}", bOut);
            return bOut;
        }

        /// <summary>
        /// Recuperador de la ruta de salida de los mensajes procesados correcamente
        /// </summary>
        /// <param name="pAdministradora"></param>
        /// <returns></returns>
        public async Task<string> GetRutaSalida(int pAdministradora)
        {
            string sOut = "";
            _logger.LogTrace("RutaSalida(string pAdministradora={0}) ", pAdministradora);
            try
            {
                var parametros = new Dictionary<string, object>();
                parametros.Add("@n_2_cod_adm", pAdministradora);
                DataTable dt = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.RUTA_SALIDA, parametros);
                // Only the first row is read, and its column is looked up by name. A missing
                // dir_output_mainframe column makes the indexer throw ArgumentException, while
                // zero rows returns the empty string.
                if (dt.Rows.Count > 0)
                {
                    sOut = dt.Rows[0]["dir_output_mainframe"].ToString();
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}. pAdministradora={1}", ex.Message, pAdministradora);
                throw;
            }
            _logger.LogTrace("return: {0}", sOut);
            return sOut;
        }

        /// <summary>
        /// Recuperador de las cabeceras de los archivos de desarrollo de tasa cero
        /// </summary>
        /// <returns></returns>
        public async Task<DataTable> GetRegistrosTasaCero()
        {
            _logger.LogTrace("GetRegistrosTasaCero()");
            DataTable oTable = new DataTable();
            try
            {
                var parametros = new Dictionary<string, object>();
                // The table is handed back unchanged, so callers depend on the procedure's column
                // names and types directly.
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.DESARROLLO_TASA_CERO, parametros);

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            // Logging a DataTable writes its ToString text, which is the table name or display
            // expression, not its rows.
            _logger.LogTrace("return: {0}", oTable);
            return oTable;
        }

        /// <summary>
        /// Recupero de los tipos de productos recargables
        /// </summary>
        /// <param name="pAdministradora"></param>
        /// <returns></returns>
        public async Task<DataTable> GetTiposProductoRecargable(int pAdministradora)
        {
            _logger.LogTrace("GetTiposProductoRecargable(int pAdministradora={0})", pAdministradora);
            DataTable oTable = new DataTable();
            try
            {
                var parametros = new Dictionary<string, object>();
                // The administradora code is the only filter. The table is returned untouched.
                parametros.Add("@n_2_cod_adm", pAdministradora);
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.TIPOS_PRODUCTOS_RECARGABLES, parametros);

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", oTable);
            return oTable;
        }

        /// <summary>
        /// Recupero de las tarjetas recargables
        /// </summary>
        /// <param name="pFecha"></param>
        /// <param name="pAdministradora"></param>
        /// <param name="pCodigoOrigen"></param>
        /// <returns></returns>
        public async Task<DataTable> GetTarjetasRecargables(DateTime pFecha, int pAdministradora,int pCodigoOrigen)
        {
            _logger.LogTrace("GetTarjetasRecargablesCabal((DateTime pFecha={0}, int pAdministradora={1}, int pCodigoOrigen={1})", pFecha, pAdministradora, pCodigoOrigen);
            DataTable oTable = new DataTable();
            // The dictionary is built before the try block, but it is filled inside it along with
            // the choice of procedure.
            var parametros = new Dictionary<string, object>();
            string sp_Tarjetas_Recargables = "";
            try
            {
                
                parametros.Add("@D_16_fecha_proc", pFecha);
                parametros.Add("@n_2_cod_adm",pAdministradora);
                parametros.Add("@N_5_cod_orisol", pCodigoOrigen);
                // All three procedures receive the same three parameters, and the switch only
                // picks which one runs. Any other value leaves the name as the empty string from
                // its declaration, and the call is still made with it.
                switch (pAdministradora)
                {
                    case (int)Administradora.Visa:
                        sp_Tarjetas_Recargables = STORED_PROCEDURES.TARJETAS_RECARGABLES_VISA;
                            break;
                    case (int)Administradora.Cabal:
                        sp_Tarjetas_Recargables = STORED_PROCEDURES.TARJETAS_RECARGABLES_CABAL;
                        break;
                    case (int)Administradora.Tuya:
                        sp_Tarjetas_Recargables = STORED_PROCEDURES.TARJETAS_RECARGABLES_TUYA;
                        break;
                }
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(sp_Tarjetas_Recargables, parametros);

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", oTable);
            return oTable;
        }

        /// <summary>
        /// Graba Log de Stored Procedure
        /// </summary>
        /// <param name="pMarcaGrabaLog"></param>
        /// <param name="pLimpiaProcesamientoPrevio"></param>
        /// <param name="pNombreStoredProcedure"></param>
        /// <param name="pTextoLog"></param>
        /// <param name="pAgregaTabs"></param>
        /// <returns></returns>
        public async Task<bool> GrabaLogStoredProcedure(int pMarcaGrabaLog, int pLimpiaProcesamientoPrevio, string pNombreStoredProcedure, string pTextoLog, int? pAgregaTabs)
        {
            _logger.LogTrace("IN: pMarcaGrabaLog: {0} - pLimpiaProcesamientoPrevio: {1} - pNombreStoredProcedure: {2} - pTextoLog: {3} -  pAgregaTabs: {4}.", pMarcaGrabaLog, pLimpiaProcesamientoPrevio, pNombreStoredProcedure, pTextoLog, pAgregaTabs);
            bool blnOut = false;
            try
            {
        
                List<ParametroSQL> lstParametridProceso = new List<ParametroSQL>();

                // Each entry is an input with a size argument of 50. The nullable pAgregaTabs is
                // passed as is, so null reaches the procedure unchanged.
                lstParametridProceso.Add(new ParametroSQL("@I_10_GrabaLog", pMarcaGrabaLog, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@I_10_Limpia", pLimpiaProcesamientoPrevio, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@S_30_StoredProc", pNombreStoredProcedure, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@S_500_Texto", pTextoLog, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@N_1_tab", pAgregaTabs, 50, ParameterDirection.Input));
                // The boolean from ExecuteStoredProcedure is returned directly. No return trace is
                // written here, unlike the neighbouring methods.
                blnOut = await _sqlQuery.ExecuteStoredProcedure(STORED_PROCEDURES.GRABA_LOG_PROCESOS, lstParametridProceso);
              
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}. pMarcaGrabaLog: {1} - pLimpiaProcesamientoPrevio: {2} - pNombreStoredProcedure: {3} - pAgregaTabs: {4}.", ex.Message, pMarcaGrabaLog, pLimpiaProcesamientoPrevio, pNombreStoredProcedure, pAgregaTabs);
                throw;
            }
            return blnOut;
        }

        /// <summary>
        /// Graba la proxima secuencia de ejecucion
        /// </summary>
        /// <param name="pNumeroPaso"></param>
        /// <returns></returns>
        public async Task<bool> GrabaProximaSecuenciaEjecucion(int pNumeroPaso,String pDescripcionPaso,string pCodigoPrograma,string pUsuario)
        {
            _logger.LogTrace("GrabaProximaSecuenciaEjecucion(int pNumeroPaso={0},string pDescripcionPaso={1},string pCodigoPrograma={2},string pUsuario={3})", pNumeroPaso, pDescripcionPaso, pCodigoPrograma, pUsuario);
            bool blnOut = false;

            // The list is created outside the try block. Any failure while filling it or calling
            // the procedure is still logged and rethrown by the catch.
            List<ParametroSQL> lstParametridProceso = new List<ParametroSQL>();
            try
            {
                lstParametridProceso.Add(new ParametroSQL("@N_3_prox_nro_arch", pNumeroPaso, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@S_100_desc_paso", pDescripcionPaso, 50, ParameterDirection.Input));
                // DateTime.Now is local machine time, taken when this list is built rather than
                // when the procedure runs.
                lstParametridProceso.Add(new ParametroSQL("@D_16_fecha_modif", DateTime.Now, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@S_16_login_modif", pUsuario, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@S_15_term_modif", ExtensionMethods.GetTerminal(), 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@S_8_CodPrg", pCodigoPrograma, 50, ParameterDirection.Input));
                // The output object is discarded. blnOut becomes true whenever the call finishes
                // without an exception, so this method returns true or throws and never returns
                // false.
                await _sqlQuery.ExecuteStoredProcedureOutput(STORED_PROCEDURES.GRABA_PROXIMA_SECUENCIA_EJECUCION, lstParametridProceso);
                blnOut = true;
                _logger.LogTrace("return={0}", blnOut);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}. pNumeroPaso: {1} - pDescripcionPaso: {2} - pCodigoPrograma: {3} - pUsuarioEjecucion: {4}", ex.Message, pNumeroPaso, pDescripcionPaso, pCodigoPrograma, pUsuario);
                throw;
            }

            return blnOut;
        }

        /// <summary>
        /// Graba el paso en tabla de status
        /// </summary>
        /// <param name="pParametriaPaso"></param>
        /// <param name="pHoraInicio"></param>
        /// <param name="pHoraFin"></param>
        /// <param name="pUsuario"></param>
        /// <param name="pStatus"></param>
        /// <returns></returns>
        public async Task<bool> GrabaPasoEnTablaDeStatus(Parametria pParametriaPaso, DateTime? pHoraInicio, DateTime? pHoraFin, string pUsuario, EstadosPaso pStatus, string pObservaciones)
        {
            _logger.LogTrace("GrabaPasoEnTablaDeStatus(Parametria pParametriaPaso={0}, DateTime pHoraInicio={1}, DateTime? pHoraFin={2}, string pUsuario={3}, EstadosPaso pStatus={4},string pObservaciones={5})", pParametriaPaso, pHoraInicio, pHoraFin, pUsuario, pStatus, pObservaciones);
            bool blnOut = false;

            try
            {
              
                List<ParametroSQL> lstParametridProceso = new List<ParametroSQL>();
                // pParametriaPaso is dereferenced three times. A null argument throws
                // NullReferenceException, which is logged with the other arguments and rethrown.
                lstParametridProceso.Add(new ParametroSQL("@S_100_codpaso_bat", pParametriaPaso.CodigoPaso, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@s_100_descpaso_bat", pParametriaPaso.Descripcion, 100, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@d_16_horafin_bat", pHoraFin, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@d_16_horainic_bat", pHoraInicio, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@s_16_login_bat", pUsuario, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@n_3_nropaso_bat", pParametriaPaso.Secuencia, 50, ParameterDirection.Input));
                // The EstadosPaso value is sent as its integer value, not its name.
                lstParametridProceso.Add(new ParametroSQL("@s_30_status_bat", (int)pStatus, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@s_15_term_bat", ExtensionMethods.GetTerminal(), 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@s_8_codprg", CONSTANTES.CODIGO_PROGRAMA, 50, ParameterDirection.Input));
                // The observaciones entry uses size 4000 and the description entry uses 100, while
                // the others use 50.
                lstParametridProceso.Add(new ParametroSQL("@S_4000_observaciones", pObservaciones, 4000, ParameterDirection.Input));
                // As in GrabaProximaSecuenciaEjecucion, the output is ignored, and success means
                // only that no exception was raised.
                await _sqlQuery.ExecuteStoredProcedureOutput(STORED_PROCEDURES.GRABA_PASO_EN_EJECUCION, lstParametridProceso);
                blnOut= true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}. pParametriaPaso={1}, pHoraInicio={2}, pHoraFin={3}, pUsuario={4}, pStatus={5}", ex.Message, pParametriaPaso, pHoraInicio, pHoraFin, pUsuario, pStatus);
                throw;
            }

            return blnOut;
        }

        /// <summary>
        /// Retorna parametros comunes a todas las administradoras
        /// </summary>
        /// <returns></returns>
        public async Task<DataTable> GetParametrosAdministradoras()
        {
            DataTable oTable = new DataTable();
            _logger.LogTrace("GetParametrosAdministradoras()");
            try
            {
                var parametros = new Dictionary<string, object>();                 
                // This calls the same RUTA_SALIDA procedure as GetRutaSalida but with no
                // administradora parameter, and returns the whole table instead of one column.
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.RUTA_SALIDA, parametros);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", oTable);

            return oTable;
        }

        /// <summary>
        /// Retorna parametros comunes a todas las administradoras
        /// </summary>
        /// <returns></returns>
        public async Task<DataTable> GetParametrosAdministradoras(int pAdministradora)
        {
            DataTable oTable = new DataTable();
            _logger.LogTrace("GetParametrosAdministradoras(int pAdministradora=)",pAdministradora);
            try
            {
                var parametros = new Dictionary<string, object>();
                // This overload adds @n_2_cod_adm to the same RUTA_SALIDA call, and returns the
                // full table rather than only the dir_output_mainframe value that GetRutaSalida
                // extracts.
                parametros.Add("@n_2_cod_adm", pAdministradora);
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.RUTA_SALIDA, parametros);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", oTable);

            return oTable;
        }

        /// <summary>
        /// Returns the raw table of a parameterless procedure. Failures are logged and rethrown.
        /// </summary>
        public async Task<DataTable> GetParametrosVeldafen()
        {
            DataTable oTable = new DataTable();
            _logger.LogTrace("GetParametrosVeldafen()");
            try
            {
                var parametros = new Dictionary<string, object>();
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.PARAMETROS_VELDAFEN, parametros);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", oTable);

            return oTable;
        }

        /// <summary>
        /// Returns the raw table for the given processing date. Failures are logged and rethrown.
        /// </summary>
        public async Task<DataTable> GetArchivosCronograma(DateTime pFecha)
        {
            DataTable oTable = new DataTable();
            _logger.LogTrace("GetArchivosCronograma(DateTime pFecha={0})", pFecha);
            try
            {
                var parametros = new Dictionary<string, object>();
                parametros.Add("@D_16_fecha_proceso", pFecha);
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.CRONOGRAMA, parametros);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", oTable);

            return oTable;
        }

        public async Task<ResultadoEjecucion> GetCobranzasCORE(DateTime pFecha, String pUsuario)
        {
            ResultadoEjecucion oOut = new ResultadoEjecucion();
            _logger.LogTrace("GetCobranzasCORE(DateTime pFecha={0}, string pUsuario)={1}", pFecha, pUsuario);
            try
            {
                // This is a ParametriaProcesosSQL list, the same shape ObtenerParametrosSP
                // produces. Values travel as strings, and only the output entry sets Direccion.
                List<ParametriaProcesosSQL> lstParametridProceso = new List<ParametriaProcesosSQL>();
                // The date is formatted as eight digits, year then month then day, with no
                // separators, whatever the machine culture is.
                lstParametridProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_8_fecha", ValorParametro = pFecha.ToString("yyyyMMdd") });
                lstParametridProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@s_16_login_modif", ValorParametro = pUsuario });
                // pFecha.ToString() with no format uses the current culture's general pattern, so
                // the text sent here can differ between machines.
                lstParametridProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@d_16_fecha_modif", ValorParametro = pFecha.ToString() });
                lstParametridProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@s_15_term_modif", ValorParametro = ExtensionMethods.GetTerminal() });
                // The output slot starts with a null value. Its result comes back in the
                // OutputStoredProcedure and is decoded by GetParametrosOutput.
                lstParametridProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_200_msgErr", ValorParametro = null, Direccion =(decimal) ParameterDirection.Output });
                OutputStoredProcedure oOutputStoredProcedure=await _sqlQuery.ExecuteStoredProcedureOutput(STORED_PROCEDURES.COBRANZAS_CORE, lstParametridProceso);
                // Unlike SetCobranzasCORE, an exception from the call or from decoding its output
                // is rethrown here instead of being folded into the result.
                oOut = GetParametrosOutput(oOutputStoredProcedure);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", oOut);

            return oOut;
        }

        public async Task<ResultadoEjecucion> SetCobranzasCORE(DateTime pFecha, String pUsuario)
        {
            ResultadoEjecucion oResultadoEjecucion = new ResultadoEjecucion();
            _logger.LogTrace("SetCobranzasCORE(DateTime pFecha={0}, string pUsuario)={1}", pFecha, pUsuario);
            try
            {
                List < ParametriaProcesosSQL > lstParametriaProceso = new List<ParametriaProcesosSQL>();
                // The procedure's own name is also sent as the @S_30_nom_sp_arch value, and the
                // next line runs that same procedure.
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_30_nom_sp_arch", ValorParametro = STORED_PROCEDURES.PROCESA_COBROS_CORE });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@D_16_fecha_ejec", ValorParametro = pFecha.ToString() });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_16_login", ValorParametro = pUsuario });
                // Numeric flags and the administradora code are passed as strings, "0" and "1", in
                // this list form.
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@N_2_cod_adm", ValorParametro = "0" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_30_nom_arch", ValorParametro = "COBRAS400" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@N_1_GeneraLog", ValorParametro = "1" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@N_1_MarcaTrans", ValorParametro = "1" });
                // Single output slot. Its decoded value lands in Mensaje or CodigoStatus,
                // depending on GetParametrosOutput's TipoDato check.
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@s_500_ErrMsg", ValorParametro = null, Direccion = (decimal)ParameterDirection.Output });
                OutputStoredProcedure oOutputStoredProcedure = await _sqlQuery.ExecuteStoredProcedureOutput(STORED_PROCEDURES.PROCESA_COBROS_CORE, lstParametriaProceso);
                oResultadoEjecucion = GetParametrosOutput(oOutputStoredProcedure);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                // Failure is reported in the result instead of being thrown: CodigoRetorno 1,
                // CodigoStatus 0 and the exception message. The caller must inspect these fields.
                oResultadoEjecucion.CodigoRetorno = 1;
                oResultadoEjecucion.CodigoStatus = 0;
                oResultadoEjecucion.Mensaje = ex.Message;
                
            }
            _logger.LogTrace("return: {0}", oResultadoEjecucion);

            return oResultadoEjecucion;
        }


        public async Task<ResultadoEjecucion> SetCobranzasCOREAPI(DateTime pFecha, String pUsuario)
        {
            ResultadoEjecucion oResultadoEjecucion = new ResultadoEjecucion();
            _logger.LogTrace("SetCobranzasCOREAPI(DateTime pFecha={0}, string pUsuario)={1}", pFecha, pUsuario);
            try
            {
                // Target-typed new builds the same list type as in SetCobranzasCORE.
                List<ParametriaProcesosSQL> lstParametriaProceso = new();
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_30_nom_sp_arch", ValorParametro = STORED_PROCEDURES.PROCESA_COBROS_CORE_API });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@D_16_fecha_ejec", ValorParametro = pFecha.ToString() });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_16_login", ValorParametro = pUsuario });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@N_2_cod_adm", ValorParametro = "0" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_30_nom_arch", ValorParametro = "COBRANZASCORE" });
                // The two empty-string inputs are sent as empty text, not as null.
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_50_arch_proc_arch", ValorParametro = "" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_20_sec_arch", ValorParametro = "" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@N_1_GeneraLog", ValorParametro = "1" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@N_1_MarcaTrans", ValorParametro = "1" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@s_500_ErrMsg", ValorParametro = null, Direccion = (decimal)ParameterDirection.Output });
                // A second output slot follows the message slot. GetParametrosOutput visits both,
                // so CodigoStatus and Mensaje can each be filled from one call.
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@N_1_status", ValorParametro = null, Direccion = (decimal)ParameterDirection.Output });

                OutputStoredProcedure oOutputStoredProcedure = await _sqlQuery.ExecuteStoredProcedureOutput(STORED_PROCEDURES.PROCESA_COBROS_CORE_API, lstParametriaProceso);
                oResultadoEjecucion = GetParametrosOutput(oOutputStoredProcedure);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                // Same failure contract as SetCobranzasCORE: CodigoRetorno 1, CodigoStatus 0 and
                // the exception text.
                oResultadoEjecucion.CodigoRetorno = 1;
                oResultadoEjecucion.CodigoStatus = 0;
                oResultadoEjecucion.Mensaje = ex.Message;

            }
            _logger.LogTrace("return: {0}", oResultadoEjecucion);

            return oResultadoEjecucion;
        }


        public async Task<RendicionNacionCabalCabecera> GetCabeceraRendicionNacionCabal(DateTime pFecha)
        {          
            _logger.LogTrace("GetCabeceraRendicionNacionCabal(DateTime pFecha={0})", pFecha);
            RendicionNacionCabalCabecera oTitulos = new RendicionNacionCabalCabecera();
            try
            {
                // The header reuses GetRendicionNacionCabal with the Cabecera operation code. Only
                // the first row is read, and its columns are looked up by name and kept as text.
                DataTable oTable = await GetRendicionNacionCabal(pFecha, (int)TipoRendicionCabalNacion.Cabecera);
                // With no rows, a default-constructed header object is returned without error.
                if (oTable.Rows.Count > 0)
                {
                    oTitulos.FechaNumero1 = oTable.Rows[0]["FECHA1"].ToString();
                    oTitulos.FechaNumero2 = oTable.Rows[0]["FECHA2"].ToString();
                    oTitulos.FechaNumero3 = oTable.Rows[0]["FECHA3"].ToString();
                    oTitulos.Monto = oTable.Rows[0]["MONTO"].ToString();
                } 
            }
            catch (Exception ex)
            {
                _logger.LogError("Error={0}. pFecha={0}", ex.Message, pFecha);
                throw;
            }
            _logger.LogTrace("rerturn={0})", oTitulos);
            return oTitulos;
        }

        public async Task<RendicionTotalCabalCabecera> GetCabeceraRendicionTotalCabal(DateTime pFecha,string pUsuario)
        {
            _logger.LogTrace("GetCabeceraRendicionTotalCabal(DateTime pFecha={0})", pFecha);
            RendicionTotalCabalCabecera oTitulos = new RendicionTotalCabalCabecera();
            try
            {
                // The GetRendicionTotalCabal call passes the Cabecera code and the user through to
                // the procedure.
                DataTable oTable = await GetRendicionTotalCabal(pFecha, (int)TipoRendicionTotalCabal.Cabecera, pUsuario);
                if (oTable.Rows.Count > 0)
                {
                    oTitulos.Fecha1 = oTable.Rows[0]["FECHA1"].ToString();
                    oTitulos.Fecha2 = oTable.Rows[0]["FECHA2"].ToString();
                    oTitulos.Fecha3 = oTable.Rows[0]["FECHA3"].ToString();
                    // decimal.Parse uses the current culture. An empty or DBNull cell, which
                    // becomes "", throws FormatException, and the catch rethrows it, so no partly
                    // filled header is returned.
                    oTitulos.Monto1 = decimal.Parse(oTable.Rows[0]["MONTO1"].ToString());
                    oTitulos.Monto2 = decimal.Parse(oTable.Rows[0]["MONTO2"].ToString());
                    oTitulos.Monto3 = decimal.Parse(oTable.Rows[0]["MONTO3"].ToString());
                    oTitulos.Monto4 = decimal.Parse(oTable.Rows[0]["MONTO4"].ToString());
                    oTitulos.Monto5 = decimal.Parse(oTable.Rows[0]["MONTO5"].ToString());
                    oTitulos.Monto6 = decimal.Parse(oTable.Rows[0]["MONTO6"].ToString());
                    oTitulos.Monto7 = decimal.Parse(oTable.Rows[0]["MONTO7"].ToString());
                    oTitulos.Monto8 = decimal.Parse(oTable.Rows[0]["MONTO8"].ToString());
                    oTitulos.Monto9 = decimal.Parse(oTable.Rows[0]["MONTO9"].ToString());
                    oTitulos.Monto10 = decimal.Parse(oTable.Rows[0]["MONTO10"].ToString());
                    oTitulos.Monto11 = decimal.Parse(oTable.Rows[0]["MONTO11"].ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Error={0}. pFecha={0}", ex.Message, pFecha);
                throw;
            }
            _logger.LogTrace("rerturn={0})", oTitulos);
            return oTitulos;
        }

        public async Task<RendicionNacionCabalTotal> GetTotalesRendicionNacionCabal(DateTime pFecha)
        {
            _logger.LogTrace("GetTotalesRendicionNacionCabal(DateTime pFecha={0})", pFecha);
            RendicionNacionCabalTotal oTotales = new RendicionNacionCabalTotal();
            try
            {
                // The same procedure as the header is called with the Totales operation code, and
                // again only the first row counts.
                DataTable oTable = await GetRendicionNacionCabal(pFecha, (int)TipoRendicionCabalNacion.Totales);
                if (oTable.Rows.Count > 0)
                {
                    // The "TOTAL" label is set only when a row exists. With no rows, Leyenda keeps
                    // the default of a new RendicionNacionCabalTotal.
                    oTotales.Leyenda = "TOTAL";
                    oTotales.Monto1 = decimal.Parse(oTable.Rows[0]["MONTO1"].ToString());
                    oTotales.Monto2 = decimal.Parse(oTable.Rows[0]["MONTO2"].ToString());
                    oTotales.Monto3 = decimal.Parse(oTable.Rows[0]["MONTO3"].ToString());
                    oTotales.Monto4 = decimal.Parse(oTable.Rows[0]["MONTO4"].ToString());
                    oTotales.Cantidad = int.Parse(oTable.Rows[0]["CANTIDAD"].ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Error={0}. pFecha={0}", ex.Message, pFecha);
                throw;
            }
            _logger.LogTrace("rerturn={0})", oTotales);
            return oTotales;
        }

        public async Task<List<RendicionNacionCabalDetalle>> GetDetalleRendicionNacionCabal(DateTime pFecha)
        {
            _logger.LogTrace("GetDetalleRendicionNacionCabal(DateTime pFecha={0})", pFecha);
            List<RendicionNacionCabalDetalle> lstDetalles = new List<RendicionNacionCabalDetalle>();
            try
            {
                // The Detalle operation returns one row per LOCALIDAD, and each row becomes one
                // list entry in table order.
                DataTable oTable = await GetRendicionNacionCabal(pFecha, (int)TipoRendicionCabalNacion.Detalle);
                // One unparsable MONTO or CANTIDAD cell aborts the whole loop. The exception is
                // rethrown, so the caller never gets a partial list.
                foreach (DataRow row in oTable.Rows)
                {
                    RendicionNacionCabalDetalle oDetalle = new RendicionNacionCabalDetalle();
                    oDetalle.Localidad = row["LOCALIDAD"].ToString();
                    oDetalle.Monto1 = decimal.Parse(row["MONTO1"].ToString());
                    oDetalle.Monto2 = decimal.Parse(row["MONTO2"].ToString());
                    oDetalle.Monto3 = decimal.Parse(row["MONTO3"].ToString());
                    oDetalle.Monto4 = decimal.Parse(row["MONTO4"].ToString());
                    oDetalle.Cantidad = int.Parse(row["CANTIDAD"].ToString());
                    lstDetalles.Add(oDetalle);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Error={0}. pFecha={0}", ex.Message, pFecha);
                throw;
            }
            _logger.LogTrace("rerturn={0})", lstDetalles);
            return lstDetalles;
        }
        /// <summary>
        /// Retorna tabla de rendicion de control nacional cabal
        /// </summary>
        /// <param name="pFecha"></param>
        /// <returns></returns>
        public async Task<DataTable> GetRendicionNacionCabal(DateTime pFecha, int pOperacion)
        {
            // A single procedure serves the header, totals and detail views. pOperacion picks
            // which result set it returns, as the three callers above show.
            _logger.LogTrace("GetRendicionNacionCabal(DateTime pFecha={0})", pFecha);
           DataTable oTable = new DataTable();
            try
            {
                var parametros = new Dictionary<string, object>();
                parametros.Add("@D_16_fecha_proc", pFecha);
                // pOperacion is the integer value of a TipoRendicionCabalNacion member supplied by
                // the callers.
                parametros.Add("@operacion", pOperacion);
              oTable=  await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.RENDICION_NACION_CABAL, parametros);
            }
            catch (Exception ex)
            {
                _logger.LogError("Error={0}. pFecha={0}", ex.Message, pFecha);
                throw;
            }
          
            _logger.LogTrace("rerturn={0})", oTable);
            return oTable;
        }

        public async Task<DataTable> GetRendicionTotalCabal(DateTime pFecha, int pOperacion, string pUsuario)
        {
            _logger.LogTrace("GetRendicionTotalCabal(DateTime pFecha={0}, int pOperacion={1}, string pUsuario={2})", pFecha, pOperacion, pUsuario);
            DataTable oTable = new DataTable();
            try
            {
                var parametros = new Dictionary<string, object>();
                parametros.Add("@D_16_fecha_proc", pFecha);
                // Same pattern as GetRendicionNacionCabal, with an extra login parameter. The
                // operation code arrives already cast from TipoRendicionTotalCabal.
                parametros.Add("@N_1_operacion", pOperacion);
                parametros.Add("@S_16_login", pUsuario);
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.RENDICION_TOTAL_CABAL, parametros);
            }
            catch (Exception ex)
            {
                _logger.LogError("Error={0}. pFecha={0}", ex.Message, pFecha);
                throw;
            }

            _logger.LogTrace("return={0})", oTable);
            return oTable;
        }

        /// <summary>
        /// Synchronous decoder shared by the output-parameter callers. It copies ReturnValue into
        /// CodigoRetorno, then routes each output parameter into either the message text or the
        /// integer status.
        /// </summary>
        public ResultadoEjecucion GetParametrosOutput(OutputStoredProcedure oOutputStoredProcedure)
        {
            _logger.LogTrace("GetParametrosOutput(OutputStoredProcedure oOutputStoredProcedure={0})", oOutputStoredProcedure);
            ResultadoEjecucion resultadoEjecucion = new ResultadoEjecucion();
            try
            {
                // ReturnValue is copied before the loop, so it is kept even if a later parse
                // fails. The exception is rethrown, though, so that partial result is not
                // returned.
                resultadoEjecucion.CodigoRetorno = oOutputStoredProcedure.ReturnValue;
                foreach (ParametroSQL oParametroSQL in oOutputStoredProcedure.Parametros)
                {
                    if (oParametroSQL.Direccion == ParameterDirection.Output)
                    {
                        if (oParametroSQL.TipoDato == (int)TipoDeDatos.TipoString)
                        {
                            // Unlike the loop in EjecutarProcesoSqlBatch, empty strings are
                            // appended too. An empty value adds "-.", and a value "A" after it
                            // gives "-.-A.". Mensaje starts from whatever a new ResultadoEjecucion
                            // holds, and string.Format renders a null as empty.
                            resultadoEjecucion.Mensaje = string.Format("{0}-{1}.", resultadoEjecucion.Mensaje, oParametroSQL.ValorParametro.ToString());
                        }
                        else
                        {
                            // There is no empty check here. An empty or non-numeric output throws
                            // FormatException, which the catch logs and rethrows to the caller.
                            resultadoEjecucion.CodigoStatus = int.Parse(oParametroSQL.ValorParametro.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
                throw;
            }
            _logger.LogTrace("return = {0}", resultadoEjecucion);
            return resultadoEjecucion;
        }

        public async Task<ResultadoEjecucion> PosicionDeudaContabilizadaBCRA(DateTime pFecha)
        {
            _logger.LogTrace("PosicionDeudaContabilizadaBCRA(DateTime pFecha={0})", pFecha);
            ResultadoEjecucion oResultadoEjecucion = new ResultadoEjecucion();
            try
            {
                List<ParametriaProcesosSQL> lstParametriaProceso = new List<ParametriaProcesosSQL>();
                // The procedure name is sent both as a parameter value and as the procedure to
                // run, following the same pattern as SetCobranzasCORE.
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_30_nom_sp_arch", ValorParametro = STORED_PROCEDURES.POSICION_DEUDA });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_30_nom_arch", ValorParametro = "BCRACONT" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@D_16_FechaProceso", ValorParametro = pFecha.ToString() });
                // The @S_16_Login value comes from ExtensionMethods.GetTerminal, since this method
                // takes no user argument.
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_16_Login", ValorParametro = ExtensionMethods.GetTerminal() });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@I_10_Generalog", ValorParametro = "1" });
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@I_10_MarcaTrans", ValorParametro = "1" });
                // Only this output entry sets TipoDato and TipoValor explicitly, as TipoString and
                // FijoTipoInput. In GetParametrosOutput, a TipoString output is appended to
                // Mensaje.
                lstParametriaProceso.Add(new ParametriaProcesosSQL() { NombreParametro = "@S_2000_Mensaje_Proceso", ValorParametro = null, Direccion = (decimal)ParameterDirection.Output, TipoDato = (int)TipoDeDatos.TipoString, TipoValor = (decimal)TipoValor.FijoTipoInput});
                OutputStoredProcedure oOutputStoredProcedure = await _sqlQuery.ExecuteStoredProcedureOutput(STORED_PROCEDURES.POSICION_DEUDA, lstParametriaProceso);
                oResultadoEjecucion = GetParametrosOutput(oOutputStoredProcedure);
                _logger.LogTrace("return {0}", oResultadoEjecucion);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                // Failure contract: CodigoRetorno 1, CodigoStatus 0 and the exception text.
                // Nothing is rethrown.
                oResultadoEjecucion.CodigoRetorno = 1;
                oResultadoEjecucion.CodigoStatus = 0;
                oResultadoEjecucion.Mensaje = ex.Message;
            }
            return oResultadoEjecucion;
        }

        /// <summary>
        /// Recupera las Monedas de origen de datoos (Admin)
        /// </summary>
        /// <returns></returns>
        public async Task<Monedas> GetMonedaAdministradora()
        {
            _logger.LogTrace("Task<DataTable> GetMonedaAdministradora()");
            Monedas oMonedas = new Monedas();
            DataTable oTable = new DataTable();
            try
            {
                var parametros = new Dictionary<string, object>();
                // The administradora code is fixed at 0 and is not a parameter of this method.
                parametros.Add("@N_2_cod_adm",0 );
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.GETMONEDAS_ADMIN, parametros);
                if (oTable.Rows.Count > 0)
                {
                    // Rows are matched on the text of cod_mon. "2" fills MonedaDestino and "0"
                    // fills MonedaOrigen from codmon_adm. Later matching rows overwrite earlier
                    // ones, and other codes are ignored.
                    foreach (DataRow row in oTable.Rows)
                    {
                        if (row["cod_mon"].ToString() == "2")
                        {
                            oMonedas.MonedaDestino = int.Parse(row["codmon_adm"].ToString());
                        }
                        if (row["cod_mon"].ToString() == "0")
                        {
                            oMonedas.MonedaOrigen = int.Parse(row["codmon_adm"].ToString());
                        }
                    }
                }
                _logger.LogTrace("return {0}", oMonedas);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. The caller gets the Monedas object with
                // whatever fields were set before the failure, or none of them.
                _logger.LogError(ex, "Error: {0}", ex.Message);
            }
            return oMonedas;
        }

        /// <summary>
        /// Actualiza la cotizacion de la moneda en el monetario contable (Fuente BCRA)
        /// </summary>
        /// <param name="responseCotizacionBCRA"></param>
        /// <returns></returns>
        public async Task<ResultadoEjecucion> SetCotizacionBCRA(ResponseCotizacionBCRA responseCotizacionBCRA, string pUsuario)
        {
            ResultadoEjecucion oResultadoEjecucion = new ResultadoEjecucion();
            _logger.LogTrace($"Task<ResultadoEjecucion> SetCoTizacionBCRA(ResponseCotizacionBCRA responseCotizacionBCRA: {responseCotizacionBCRA}, string pUsuario: {pUsuario})");
            try
            {

                List <ParametroSQL> lstParametridProceso = new List<ParametroSQL>();

                // The currency code is the Dolar member of the enum nested in Monedas, sent as its
                // integer value.
                lstParametridProceso.Add(new ParametroSQL("@N_1_cod_mon", (int)Monedas.CodigoMonedaAdmin.Dolar, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@d_16_fecha_cot", responseCotizacionBCRA.fecha.ToString("yyyMMdd"), 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@s_16_login_modif", pUsuario, 50, ParameterDirection.Input));
                // The modification time is local machine time at the moment the list is built.
                lstParametridProceso.Add(new ParametroSQL("@d_16_fecha_modif", DateTime.Now, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@s_15_term_modif", ExtensionMethods.GetTerminal(), 50, ParameterDirection.Input));
                // The buy and sell quotes are passed as the response object's values, with no
                // conversion.
                lstParametridProceso.Add(new ParametroSQL("@n_13_comprador_cot", responseCotizacionBCRA.cotizacionCompra, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@n_13_vendedor_cot", responseCotizacionBCRA.cotizacionVenta, 50, ParameterDirection.Input));
                // A true result from ExecuteStoredProcedure sets CodigoRetorno and CodigoStatus
                // both to 1. A false result leaves both at the values of a new ResultadoEjecucion.
                if (await _sqlQuery.ExecuteStoredProcedure(STORED_PROCEDURES.SET_COTIZACION_BCRA, lstParametridProceso))
                {
                    oResultadoEjecucion.CodigoRetorno = 1;
                    oResultadoEjecucion.CodigoStatus = 1;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                // The failure code here is -1, not the 1 used by the cobranzas and position
                // methods, so callers must treat these two setters differently.
                oResultadoEjecucion.CodigoRetorno = -1;
                oResultadoEjecucion.CodigoStatus = 0;
                oResultadoEjecucion.Mensaje = ex.Message;
            }
            _logger.LogTrace("return: {0}", oResultadoEjecucion);

            return oResultadoEjecucion;
        }

        /// <summary>
        /// Actualiza la cotizacion  de la moneda en el monetario contable (Fuente TALTATIX)
        /// </summary>
        /// <param name="responseCotizacionTALTATIX"></param>
        /// <returns></returns>
        public async Task<ResultadoEjecucion> SetCotizacionTALTATIX(ResponseCotizacionTALTATIX responseCotizacionTALTATIX, string pUsuario)
        {
            // Same storage as SetCotizacionBCRA through the TALTATIX procedure. An exception is
            // reported as CodigoRetorno -1 with the message.
            ResultadoEjecucion oResultadoEjecucion = new ResultadoEjecucion();
            _logger.LogTrace($"IN : Task<ResultadoEjecucion> SetCoTizacionTALTATIX(ResponseCotizacionTALTATIX responseCotizacionBCRA: {responseCotizacionTALTATIX}, string pUsuario: {pUsuario})");
            try
            {
                List<ParametroSQL> lstParametridProceso = new List<ParametroSQL>();
                lstParametridProceso.Add(new ParametroSQL("@N_1_cod_mon", (int)Monedas.CodigoMonedaAdmin.Dolar, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@d_16_fecha_cot", responseCotizacionTALTATIX.fecha.ToString("yyyMMdd"), 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@s_16_login_modif", pUsuario, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@d_16_fecha_modif", DateTime.Now, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@s_15_term_modif", ExtensionMethods.GetTerminal(), 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@n_13_comprador_cot", responseCotizacionTALTATIX.cotizacionCompra, 50, ParameterDirection.Input));
                lstParametridProceso.Add(new ParametroSQL("@n_13_vendedor_cot", responseCotizacionTALTATIX.cotizacionVenta, 50, ParameterDirection.Input));

                // A true result sets CodigoRetorno 1 and CodigoStatus 1, and a false result leaves
                // the defaults of a new ResultadoEjecucion.
                if (await _sqlQuery.ExecuteStoredProcedure(STORED_PROCEDURES.SET_COTIZACION_TALTATIX, lstParametridProceso))
                {
                    oResultadoEjecucion.CodigoRetorno = 1;
                    oResultadoEjecucion.CodigoStatus = 1;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                oResultadoEjecucion.CodigoRetorno = -1;
                oResultadoEjecucion.CodigoStatus = 0;
                oResultadoEjecucion.Mensaje = ex.Message;
            }
                _logger.LogTrace($"OUT :Task<ResultadoEjecucion> SetCoTizacionTALTATIX oResultadoEjecucion: {oResultadoEjecucion}");

            return oResultadoEjecucion;
        }

        public async Task<DateTime> GetFechaCuentasOrden()
        {
            _logger.LogTrace("Task<DateTime> GetFechaCuentasOrden()");
            // DateTime.MinValue.Date is the fallback. It is returned for zero rows, an empty
            // FechaDesde cell, a parse failure or any other exception.
            DateTime fechaDesde = DateTime.MinValue.Date;
            DataTable oTable = new DataTable();
            try
            {
                var parametros = new Dictionary<string, object>();
                // The @TipoFecha value is fixed at 1 inside this method.
                parametros.Add("@TipoFecha", 1);
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.GET_FECHA_CUENTAS_ORDEN, parametros);
                if (oTable.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(oTable.Rows[0]["FechaDesde"].ToString()))
                    {
                        // DateTime.Parse follows the current culture. A value it can't read throws
                        // FormatException, which the catch logs and swallows, returning the
                        // MinValue fallback.
                        fechaDesde = DateTime.Parse(oTable.Rows[0]["FechaDesde"].ToString());
                    }
                }
                _logger.LogTrace("return {0}", fechaDesde);
                }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers can't tell a failure apart from an
                // empty result except by the MinValue date.
                _logger.LogError(ex, "Error: {0}", ex.Message);
            }
            return fechaDesde;
        }

        /// <summary>
        /// Obtiene un dia habil a partir de la cantidad de dias ingresada
        /// </summary>
        /// <param name="pDias"></param>
        /// <returns></returns>
        public async Task<DateTime> GetDiaHabil(int pDias)
        {
            _logger.LogTrace("Task<DateTime> GetDiaHabil()");
            // The fallback is the current local moment, time of day included. It is returned when
            // there is no row, the cell is empty, or any exception is swallowed below.
            DateTime diaHabil = DateTime.Now;
            DataTable oTable = new DataTable();
            try
            {
                var parametros = new Dictionary<string, object>();
                // pDias is handed to the procedure unchanged, and the date arithmetic happens
                // inside the procedure.
                parametros.Add("@kn_num_dias", pDias);
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.GET_DIA_HABIL, parametros);
                if (oTable.Rows.Count > 0)
                {
                    // Only the first column of the first row is read, by position, so the column's
                    // name doesn't matter.
                    if (!string.IsNullOrEmpty(oTable.Rows[0][0].ToString()))
                    {
                        diaHabil = DateTime.Parse(oTable.Rows[0][0].ToString());
                    }
                }
                _logger.LogTrace("return {0}", diaHabil);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a failed call returns the DateTime.Now
                // value captured at entry.
                _logger.LogError(ex, "Error: {0}", ex.Message);
            }
            return diaHabil;
        }

        public async Task<List<InventarioContablePasivoVisa>> GetInventarioContablePasivoVisa(DateTime pFecha)
        {
            _logger.LogTrace("GetInventarioContablePasivoVisa(DateTime pFecha={0})", pFecha);
            List<InventarioContablePasivoVisa> lstDetalles = new List<InventarioContablePasivoVisa>();
            DataTable oTable = new DataTable();
            try
            {
                var parametros = new Dictionary<string, object>();
                parametros.Add("@d_16_Fecha_Proc", pFecha);
                oTable = await _sqlQuery.ExecuteStoreProcedureToDataTable(STORED_PROCEDURES.INVENTARIO_CONTABLE_PASIVO_VISA, parametros);
                // Each row needs Orden, cod_conciliacion, cod_evevi and Importe by name. A missing
                // column or an unparsable cell throws, and the catch rethrows it, so no partial
                // list is returned.
                foreach (DataRow row in oTable.Rows)
                {
                    InventarioContablePasivoVisa oDetalle = new InventarioContablePasivoVisa()
                    {
                        Orden = int.Parse(row["Orden"].ToString()),
                        CodConciliacion = int.Parse(row["cod_conciliacion"].ToString()),
                        CodEvevi = int.Parse(row["cod_evevi"].ToString()),
                        Importe = decimal.Parse(row["Importe"].ToString())
                    };
                    lstDetalles.Add(oDetalle);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Error={0}. pFecha={0}", ex.Message, pFecha);
                throw;
            }
            _logger.LogTrace("rerturn={0})", lstDetalles);
            return lstDetalles;
        }
        /// <summary>
        /// Runs a procedure named by a string literal instead of a STORED_PROCEDURES constant, and
        /// discards the table it returns. The method returns true once the call completes, and
        /// otherwise logs and rethrows.
        /// </summary>
        public async Task<bool> EjecucionMock()
        {
            bool bOut = false;
            
            
            try
            {
                var parametros = new Dictionary<string, object>();              
                await _sqlQuery.ExecuteStoreProcedureToDataTable("adp_ejecucionMock", parametros);
                bOut = true;
               
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error: {0}", ex.Message);
                throw;
            }
            _logger.LogTrace("return: {0}", bOut);
            return bOut;
        }
    }
   



}
