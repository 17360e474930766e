/*
 * Carries back a stored procedure call's outcome: parameter values copied after execution, any
 * rows read, and the integer return status.
 */
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model;
using System.Collections.Generic;
using System.Data;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constants
{
    public class OutputStoredProcedure
    {
        public List<ParametroSQL> Parametros { get; set; }
        public DataTable ResultadosDataTable { get; set; }
        public int ReturnValue { get; set; }
    }
}
