// SQL Server's stand-in: the database behind it. A fresh in-memory SQLite database made from
// schema.sql; each stored procedure is procedures/NAME.sql, run with the call's parameters bound
// by their @names. A result set whose columns are all named "@..." sets the output parameters
// ("@RETURN_VALUE" the return status) and is not sent as a result set.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Tabla
    {
        public List<string> Columnas { get; } = new List<string>();
        public List<string[]> Filas { get; } = new List<string[]>();
    }

    public class Resultado
    {
        public List<Tabla> Tablas { get; } = new List<Tabla>();
        public Dictionary<string, object> Salidas { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public int FilasAfectadas { get; set; }
    }

    public class BaseDeDatos : IDisposable
    {
        private readonly SqliteConnection _conexion = new SqliteConnection("Data Source=:memory:");
        private readonly string _carpetaProcedimientos = Path.Combine(AppContext.BaseDirectory, "procedures");

        public BaseDeDatos()
        {
            _conexion.Open();
            Ejecutar(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), new Dictionary<string, object>());
        }

        public Resultado EjecutarProcedimiento(string pNombre, Dictionary<string, object> pParametros)
        {
            string sArchivo = Directory.GetFiles(_carpetaProcedimientos, "*.sql")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), pNombre, StringComparison.OrdinalIgnoreCase));
            if (sArchivo == null)
                throw new InvalidOperationException($"Could not find stored procedure '{pNombre}'.");
            return Ejecutar(File.ReadAllText(sArchivo), pParametros);
        }

        public Resultado Ejecutar(string pTexto, Dictionary<string, object> pParametros)
        {
            var oParametros = new Dictionary<string, object>(pParametros, StringComparer.OrdinalIgnoreCase);
            var oResultado = new Resultado();
            lock (_conexion)
            {
                using var command = _conexion.CreateCommand();
                command.CommandText = pTexto;
                foreach (Match m in Regex.Matches(pTexto, @"@\w+"))
                {
                    if (!command.Parameters.Contains(m.Value))
                        command.Parameters.AddWithValue(m.Value, ValorSqlite(oParametros.GetValueOrDefault(m.Value)));
                }
                using var reader = command.ExecuteReader();
                do
                {
                    if (reader.FieldCount == 0)
                        continue;
                    var oTabla = new Tabla();
                    for (int i = 0; i < reader.FieldCount; i++)
                        oTabla.Columnas.Add(reader.GetName(i));
                    while (reader.Read())
                    {
                        var fila = new string[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                            fila[i] = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                        oTabla.Filas.Add(fila);
                    }
                    if (oTabla.Columnas.All(c => c.StartsWith("@")))
                    {
                        for (int i = 0; i < oTabla.Columnas.Count && oTabla.Filas.Count > 0; i++)
                            oResultado.Salidas[oTabla.Columnas[i]] = oTabla.Filas[0][i];
                    }
                    else
                    {
                        oResultado.Tablas.Add(oTabla);
                    }
                } while (reader.NextResult());
                oResultado.FilasAfectadas = Math.Max(reader.RecordsAffected, 0);
            }
            return oResultado;
        }

        private static object ValorSqlite(object pValor)
        {
            switch (pValor)
            {
                case null:
                    return DBNull.Value;
                case decimal d:
                    // A fractional decimal is bound as a double and can lose digits that SQL
                    // Server's decimal keeps.
                    return d % 1 == 0 ? (object)(long)d : (double)d;
                case DateTime f:
                    // Dates go in as text to the whole second, losing the fraction of a second
                    // that SQL Server's datetime keeps.
                    return f.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                default:
                    return pValor;
            }
        }

        public void Dispose()
        {
            _conexion.Dispose();
        }
    }
}
