/*
 * Pairs a DataTable of rows with a separate list of column names.
 */
using System.Collections.Generic;
using System.Data;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class DataTableConNombre
    {
        public List<string> Columnas { get; set; }

        public DataTable Filas { get; set; }
    }
}
