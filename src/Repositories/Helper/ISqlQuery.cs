/*
 * Declares the stored-procedure runner that SqlQuery implements. One method returns rows bound
 * from a dictionary, three return an OutputStoredProcedure with rows, returned parameter values or
 * a return status, and one returns only a completion flag.
 */
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constants;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model;
using System.Data;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Helper
{
    public interface ISqlQuery
    {
        Task<DataTable> ExecuteStoreProcedureToDataTable(string pStoredProcedure, Dictionary<string, object> pParametros);
        Task<OutputStoredProcedure> ExecuteStoredProcedureToDataTableOutput(string pStoredProcedure, List<ParametroSQL> pParametros);
        Task<OutputStoredProcedure> ExecuteStoredProcedureOutput(string pStoredProcedure, List<ParametroSQL> pParametros);
        /// <summary>
        /// Takes ParametriaProcesosSQL entries, whose names encode type and size, instead of
        /// ParametroSQL entries with explicit direction and width.
        /// </summary>
        Task<OutputStoredProcedure> ExecuteStoredProcedureOutput(string pStoredProcedure, List<ParametriaProcesosSQL> pParametros);
        Task<bool> ExecuteStoredProcedure(string pStoredProcedure, List<ParametroSQL> pParametros);
    }
}
