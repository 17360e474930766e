/*
 * Checks edge rules of DAO and SqlQuery against the server that Fixture starts: message building,
 * return codes, thrown exceptions, permission and procedure choice, and defaults when a query
 * finds nothing or cannot connect. The collection shares one database, so rows one test inserts
 * stay for the others.
 */
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model;
using System.Data;
using System.Net;
using System.Net.Sockets;
using Xunit;
using static Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constantes;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on, through DAO and SqlQuery.
    /// </summary>
    [Collection("SqlServerReglas")]
    public class ReglasTests(Fixture f)
    {
        private static readonly DateTime Fecha = new DateTime(2026, 3, 10);

        /// <summary>
        /// Builds output parameters with an empty ValorParametro and Direccion 2; the procedures
        /// below fill them through a result set of "@" columns.
        /// </summary>
        private static List<ParametriaProcesosSQL> Salidas(params string[] pNombres) =>
            pNombres.Select(n => new ParametriaProcesosSQL { NombreParametro = n, ValorParametro = "", Direccion = 2 }).ToList();

        [Fact]
        public async Task EjecutarProcesoSqlBatch_OmiteTextosVaciosYReportaLasFallas()
        {
            // BaseDeDatos turns a result set whose columns all start with "@" into output values,
            // so this sets an empty text, a null and "ok"; only "ok" may reach the message.
            f.Procedimiento("adp_regla_textos", @"SELECT '' AS ""@S_10_vacio"", NULL AS ""@S_10_nulo"", 'ok' AS ""@S_10_texto"";");
            f.Procedimiento("adp_regla_error", "INSERT INTO tabla_inexistente VALUES (1);");
            f.Procedimiento("adp_regla_estado", @"SELECT 99999999999 AS ""@N_12_estado"";");
            var dao = f.CrearDAO();

            ResultadoEjecucion textos = await dao.EjecutarProcesoSqlBatch("adp_regla_textos", Salidas("@S_10_vacio", "@S_10_nulo", "@S_10_texto"), 1, "Textos");
            Assert.Equal((0, "-ok."), (textos.CodigoRetorno, textos.Mensaje));

            ResultadoEjecucion error = await dao.EjecutarProcesoSqlBatch("adp_regla_error", new List<ParametriaProcesosSQL>(), 1, "Error");
            Assert.Equal(-1, error.CodigoRetorno);

            ResultadoEjecucion estado = await dao.EjecutarProcesoSqlBatch("adp_regla_estado", Salidas("@N_12_estado"), 1, "Estado");
            // 99,999,999,999 is larger than Int32.MaxValue (2,147,483,647), so reading the status
            // fails; the call must answer with return code 1 and a message naming Int32 instead of
            // throwing.
            Assert.Equal(1, estado.CodigoRetorno);
            Assert.Contains("Int32", estado.Mensaje);
        }

        [Fact]
        public async Task GetParametrosOutput_EstadoVacioLanza()
        {
            f.Procedimiento("adp_regla_sin_estado", @"SELECT NULL AS ""@N_1_status"";");
            var oSalida = await f.CrearSqlQuery().ExecuteStoredProcedureOutput("adp_regla_sin_estado", Salidas("@N_1_status"));

            // A null status must make GetParametrosOutput itself throw FormatException, not return
            // a result with a code.
            Assert.Throws<FormatException>(() => f.CrearDAO().GetParametrosOutput(oSalida));
        }

        [Fact]
        public async Task PermisoUsuario_SinNueveNoHayPermiso()
        {
            // The user holds only the values 1 and 90 for the program, and PermisoUsuario must
            // still answer false.
            f.Sql($"INSERT INTO adpermisos VALUES ('{CONSTANTES.CODIGO_PROGRAMA}','r05','1'),('{CONSTANTES.CODIGO_PROGRAMA}','r05','90')");

            Assert.False(await f.CrearDAO().PermisoUsuario("r05"));
        }

        [Fact]
        public async Task GetTarjetasRecargables_EligeElProcedimientoPorAdministradora()
        {
            f.Sql(@"INSERT INTO adtarjetas_recargables_cabal VALUES (2,'2026-03-10',5,'C1',1);
                    INSERT INTO adtarjetas_recargables_tuya VALUES (3,'2026-03-10',5,'T1',1);");
            var dao = f.CrearDAO();

            Assert.Equal("C1", Assert.Single((await dao.GetTarjetasRecargables(Fecha, (int)Administradora.Cabal, 5)).Rows.Cast<DataRow>())["nro_tarjeta"]);
            Assert.Equal("T1", Assert.Single((await dao.GetTarjetasRecargables(Fecha, (int)Administradora.Tuya, 5)).Rows.Cast<DataRow>())["nro_tarjeta"]);
            // An administrator number with no procedure of its own must throw rather than read
            // either table.
            await Assert.ThrowsAsync<InvalidOperationException>(() => dao.GetTarjetasRecargables(Fecha, 99, 5));
        }

        [Fact]
        public async Task Consultas_DevuelvenSuValorPorDefectoSinFilasOConError()
        {
            var dao = f.CrearDAO();
            Monedas m = await dao.GetMonedaAdministradora();
            Assert.Equal((0, 0), (m.MonedaOrigen, m.MonedaDestino));
            Assert.Equal(DateTime.MinValue, await dao.GetFechaCuentasOrden());

            // Starting and stopping a listener leaves a port where nothing listens, so the DAO's
            // connection fails after the one-second timeout Fixture adds.
            var oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            int puertoCerrado = ((IPEndPoint)oListener.LocalEndpoint).Port;
            oListener.Stop();
            var daoSinServidor = f.CrearDAO(puertoCerrado);
            Assert.Equal(0, (await daoSinServidor.GetMonedaAdministradora()).MonedaDestino);
            Assert.Equal(DateTime.MinValue, await daoSinServidor.GetFechaCuentasOrden());
            DateTime antes = DateTime.Now;
            // Without a connection, GetDiaHabil must return a time taken during the call, between
            // antes and now.
            Assert.InRange(await daoSinServidor.GetDiaHabil(1), antes, DateTime.Now);
        }

        [Fact]
        public async Task Cotizaciones_InformanLaFallaDelProcedimiento()
        {
            // Both triggers abort an insert whose vendedor_cot is zero or less; the responses
            // below set only fecha, and each call must report -1 with status 0, with the trigger's
            // text in the message.
            f.Sql(@"CREATE TRIGGER bcra_invalida BEFORE INSERT ON adcotizaciones_bcra WHEN NEW.vendedor_cot <= 0 BEGIN SELECT RAISE(ABORT, 'Cotizacion invalida'); END;
                    CREATE TRIGGER cotizacion_invalida BEFORE INSERT ON adcotizaciones WHEN NEW.vendedor_cot <= 0 BEGIN SELECT RAISE(ABORT, 'Cotizacion invalida'); END;");
            var dao = f.CrearDAO();

            ResultadoEjecucion bcra = await dao.SetCotizacionBCRA(new ResponseCotizacionBCRA { fecha = Fecha }, "r12");
            ResultadoEjecucion taltatix = await dao.SetCotizacionTALTATIX(new ResponseCotizacionTALTATIX { fecha = Fecha }, "r12");

            Assert.Equal((-1, 0, -1, 0), (bcra.CodigoRetorno, bcra.CodigoStatus, taltatix.CodigoRetorno, taltatix.CodigoStatus));
            Assert.Contains("Cotizacion invalida", bcra.Mensaje);
        }

        [Fact]
        public async Task ObtenerParametriaAEjecutar_RelanzaConUnaColumnaNumericaNula()
        {
            // The NULL sits in the fifth column of the step row; ObtenerParametriaAEjecutar must
            // let the FormatException out rather than return the row.
            f.Sql("INSERT INTO adpasosbatch VALUES ('PRGR','PR1','Paso',1,NULL,1,0,1,'adp_x','',0,1)");

            await Assert.ThrowsAsync<FormatException>(() => f.CrearDAO().ObtenerParametriaAEjecutar("PRGR", "0"));
        }
    }
}
