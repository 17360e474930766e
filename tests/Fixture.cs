using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Helper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using SqlServerStandIn;
using System.Data;
using Xunit;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Tests
{
    /// <summary>
    /// Starts SQL Server's stand-in on a free port and builds the layer as a caller would.
    /// </summary>
    public class Fixture : IDisposable
    {
        private readonly Servidor _servidor = Servidor.Iniciar(0);

        private string ConnectionString(int pPuerto) => $"Server=127.0.0.1,{pPuerto};Database=Veldafen;User Id=batch;Password=batch;Encrypt=False;TrustServerCertificate=True";

        /// <summary>
        /// pPuerto points the connection string at another port than the stand-in's, where nothing
        /// listens, so it gives up after a second.
        /// </summary>
        public SqlQuery CrearSqlQuery(int? pPuerto = null)
        {
            IConfiguration oConfig = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:DefaultConnection"] = pPuerto == null ? ConnectionString(_servidor.Puerto) : ConnectionString(pPuerto.Value) + ";Connect Timeout=1" })
                .Build();
            return new SqlQuery(NullLogger<SqlQuery>.Instance, oConfig);
        }

        public IDAO CrearDAO(int? pPuerto = null) => new DAO(NullLogger<DAO>.Instance, CrearSqlQuery(pPuerto));

        /// <summary>
        /// Runs SQL text on the stand-in's database and returns its first result set.
        /// </summary>
        public DataTable Sql(string pTexto)
        {
            using var connection = new SqlConnection(ConnectionString(_servidor.Puerto));
            connection.Open();
            using var command = new SqlCommand(pTexto, connection);
            using var reader = command.ExecuteReader();
            var oTabla = new DataTable();
            oTabla.Load(reader);
            return oTabla;
        }

        /// <summary>
        /// Writes a test's own stored procedure into the stand-in's procedures folder.
        /// </summary>
        public void Procedimiento(string pNombre, string pTexto) =>
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "procedures", pNombre + ".sql"), pTexto);

        public void Dispose() => _servidor.Dispose();
    }

    [CollectionDefinition("SqlServer")]
    public class ColeccionSqlServer : ICollectionFixture<Fixture>
    {
    }

    /// <summary>
    /// The rules' tests get a stand-in of their own, so that their tables start empty.
    /// </summary>
    [CollectionDefinition("SqlServerReglas")]
    public class ColeccionReglas : ICollectionFixture<Fixture>
    {
    }
}
