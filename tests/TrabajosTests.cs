/*
 * Checks each data-access job of the batch layer end to end. Each test seeds rows through the
 * fixture's raw SQL, calls one or more methods on a DAO or SqlQuery the fixture builds, and then
 * compares the returned objects or rows read back from the affected tables. Tables are not assumed
 * empty, so checks filter by a key unique to the test (a program, step, login or account code) or
 * compare row counts taken before and after. Procedures registered with f.Procedimiento select
 * columns named after output parameters, such as "@N_5_total", and the tests expect those values
 * back as parameter results.
 */
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model;
using System.Data;
using Xunit;
using static Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constantes;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Tests
{
    /// <summary>
    /// One test per job of the layer, through DAO and SqlQuery against SQL Server's stand-in.
    /// </summary>
    [Collection("SqlServer")]
    public class TrabajosTests(Fixture f)
    {
        /// <summary>
        /// Shared business date; it matches the '2026-03-10' literal seeded by several tests, so
        /// queries filtered by this date find those rows.
        /// </summary>
        private static readonly DateTime Fecha = new DateTime(2026, 3, 10);

        [Fact]
        public async Task Trabajo01_ParametriaDePasosYSusParametros()
        {
            // Two steps of program PRG01 are seeded, but the assertion below expects only P01B for
            // the argument "2". Its parameters mix the {login} and {fecha} placeholders with fixed
            // values under direction 2.
            f.Sql(@"INSERT INTO adpasosbatch VALUES ('PRG01','P01A','Paso uno',1,1,2,0,1,'adp_uno','',0,1),
                        ('PRG01','P01B','Paso dos',6,1,2,0,3,'adp_dos','adp_pre',4,5);
                    INSERT INTO adpasosbatch_procesos_param VALUES ('P01B',1,'@S_16_usuario','{login}',1,1),
                        ('P01B',2,'@D_16_fecha','{fecha}',1,1),('P01B',3,'@N_5_total','9',2,2),('P01B',4,'@S_5_clave','z',2,1);");
            var dao = f.CrearDAO();

            Parametria p = Assert.Single(await dao.ObtenerParametriaAEjecutar("PRG01", "2"));
            // Numeric columns come back as decimal, so the expected values are written as 6m, 1m
            // and so on; object arrays compare element by element.
            Assert.Equal(new object[] { "P01B", "Paso dos", 6m, 1m, 2m, 0m, 3m, "adp_dos", "adp_pre", 4m, 5m },
                new object[] { p.CodigoPaso, p.Descripcion, p.Secuencia, p.SeEjecuta, p.AccionFallo, p.SeDetiene, p.TipoAccion, p.NombreStoredProcedure, p.StoredPreValidacion, p.SeEjecutaTask, p.Disponible });

            var lst = await dao.ObtenerParametrosSP("P01B", "u01", new DateTime(2026, 12, 1));
            // The expected strings show that {login} becomes the login argument and {fecha} the
            // date in yyyy-MM-dd form. Both direction-2 parameters come back with an empty value,
            // even though '9' and 'z' were seeded for them.
            Assert.Equal(new[] { "@S_16_usuario=u01 1 1", "@D_16_fecha=2026-12-01 1 1", "@N_5_total= 2 2", "@S_5_clave= 2 1" },
                lst.Select(x => $"{x.NombreParametro}={x.ValorParametro} {x.TipoValor} {x.Direccion}"));
        }

        [Fact]
        public async Task Trabajo02_EjecutaElProcedimientoDelPaso()
        {
            // Worked example: with @N_5_cantidad = 21 the procedure yields 'Total 42', a total of
            // 42 and a return value of 7.
            f.Procedimiento("adp_prueba_paso", @"SELECT 'Total ' || (@N_5_cantidad * 2) AS ""@S_100_mensaje"",
                @N_5_cantidad * 2 AS ""@N_5_total"", 7 AS ""@RETURN_VALUE"";");
            // Only the input parameter carries a value; the two direction-2 entries start empty
            // and are expected to be filled from the procedure's result columns.
            var lst = new List<ParametriaProcesosSQL>
            {
                new ParametriaProcesosSQL { NombreParametro = "@N_5_cantidad", ValorParametro = "21", Direccion = 1 },
                new ParametriaProcesosSQL { NombreParametro = "@S_100_mensaje", ValorParametro = "", Direccion = 2 },
                new ParametriaProcesosSQL { NombreParametro = "@N_5_total", ValorParametro = "", Direccion = 2 },
            };

            ResultadoEjecucion r = await f.CrearDAO().EjecutarProcesoSqlBatch("adp_prueba_paso", lst, 1, "Paso de prueba");

            // The return value 7 becomes CodigoRetorno, the message is expected wrapped as "-Total
            // 42." and the total 42 lands in CodigoStatus.
            Assert.Equal((7, "-Total 42.", 42), (r.CodigoRetorno, r.Mensaje, r.CodigoStatus));
        }

        [Fact]
        public async Task Trabajo03_SecuenciaYTablaDeStatus()
        {
            var dao = f.CrearDAO();
            // The sequence number written here is expected back as the string "3" from the
            // last-executed-step query.
            Assert.True(await dao.GrabaProximaSecuenciaEjecucion(3, "Paso tres", CONSTANTES.CODIGO_PROGRAMA, "u03"));
            Assert.Equal("3", await dao.ObtenerNumeroUltimoPasoEjecutado());

            Assert.True(await dao.AvanzaProximoPaso("P03"));
            // AvanzaProximoPaso is expected to record the machine's terminal name, so the test
            // compares against the same helper.
            Assert.Equal(ExtensionMethods.GetTerminal(), f.Sql("SELECT terminal FROM adsecuencia_ejec WHERE codpaso_bat = 'P03'").Rows[0][0]);

            var paso = new Parametria { CodigoPaso = "P03", Descripcion = "Paso tres", Secuencia = 3 };
            DateTime inicio = new DateTime(2026, 3, 10, 8, 0, 0);
            // The first write passes only a start time and the running state.
            Assert.True(await dao.GrabaPasoEnTablaDeStatus(paso, inicio, null, "u03", EstadosPaso.EnEjecucion, ""));
            // The second write passes only an end time; the assertion below expects the row to
            // keep the start time from the first call rather than blanking it.
            Assert.True(await dao.GrabaPasoEnTablaDeStatus(paso, null, inicio.AddMinutes(5), "u03", EstadosPaso.Ok, "-Listo."));
            DataRow fila = f.Sql("SELECT nropaso_bat, status_bat, horainic_bat, horafin_bat, observaciones FROM adstatus_batch WHERE codpaso_bat = 'P03'").Rows[0];
            // Every column is read back as text: the step number, the status code "1" for Ok, both
            // timestamps in yyyy-MM-dd HH:mm:ss form and the observation as given.
            Assert.Equal(new object[] { "3", "1", "2026-03-10 08:00:00", "2026-03-10 08:05:00", "-Listo." }, fila.ItemArray);
        }

        [Fact]
        public async Task Trabajo04_GrabaElLogDelProcedimiento()
        {
            var dao = f.CrearDAO();
            // The call omits the optional last argument; the follow-up call for the same procedure
            // passes 2.
            Assert.True(await dao.GrabaLogStoredProcedure(1, 0, "adp_log04", "primero"));
            Assert.True(await dao.GrabaLogStoredProcedure(1, 1, "adp_log04", "segundo", 2));

            // After two calls for 'adp_log04' the test expects a single row, holding the second
            // call's text and tab value.
            DataRow fila = Assert.Single(f.Sql("SELECT texto, tab FROM adlog_sp WHERE storedproc = 'adp_log04'").Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "segundo", "2" }, fila.ItemArray);
        }

        [Fact]
        public async Task Trabajo05_PermisoDelUsuario()
        {
            // The user holds two permission rows for the program code; the call is expected to
            // return true with both present.
            f.Sql($"INSERT INTO adpermisos VALUES ('{CONSTANTES.CODIGO_PROGRAMA}','u05','1'),('{CONSTANTES.CODIGO_PROGRAMA}','u05','9')");

            Assert.True(await f.CrearDAO().PermisoUsuario("u05"));
        }

        [Fact]
        public async Task Trabajo06_ParametrosDelBatchYDeLasAdministradoras()
        {
            f.Sql(@"INSERT INTO adparam VALUES ('P06','v06');
                    INSERT INTO adadministradoras VALUES (61,'Adm 61','/salida/61'),(62,'Adm 62','/salida/62');");
            var dao = f.CrearDAO();

            Assert.Contains((await dao.GetParametrosVeldafen()).Rows.Cast<DataRow>(), r => r["parametro"].Equals("P06") && r["valor"].Equals("v06"));
            // Uses >= rather than == so that rows already in the table from elsewhere don't fail
            // the check.
            Assert.True((await dao.GetParametrosAdministradoras()).Rows.Count >= 2);
            // Passing a code narrows the result to that one row.
            Assert.Equal("Adm 62", Assert.Single((await dao.GetParametrosAdministradoras(62)).Rows.Cast<DataRow>())["descripcion"]);
            Assert.Equal("/salida/61", await dao.GetRutaSalida(61));
        }

        [Fact]
        public async Task Trabajo07_DatosDeReportes()
        {
            f.Sql(@"INSERT INTO addesarrollo_tasacero VALUES ('C07',1,100.5);
                    INSERT INTO adtipos_prod_recargable VALUES (1,71,'Prepaga');
                    INSERT INTO adtarjetas_recargables_visa VALUES (1,'2026-03-10',5,'4000',10.25),(1,'2026-03-10',6,'4001',1);
                    INSERT INTO adarchivos_cronograma VALUES ('VISA','E07','A07','C','D','2026-03-01','2026-03-31',0),
                        ('VISA','E07','B07','C','D','2026-03-01','2026-03-31',1);
                    INSERT INTO adinventario_pasivo_visa VALUES ('2026-03-10',1,11,123456,99.5);");
            var dao = f.CrearDAO();

            // importe is compared as the string "100.5", so the table is read back as text.
            Assert.Contains((await dao.GetRegistrosTasaCero()).Rows.Cast<DataRow>(), r => r["nro_cuenta"].Equals("C07") && r["importe"].Equals("100.5"));
            Assert.Equal("Prepaga", Assert.Single((await dao.GetTiposProductoRecargable(1)).Rows.Cast<DataRow>())["descripcion"]);
            // Filters by date, the Visa code and 5, so only card '4000' matches; the row with code
            // 6 is excluded.
            Assert.Equal("4000", Assert.Single((await dao.GetTarjetasRecargables(Fecha, (int)Administradora.Visa, 5)).Rows.Cast<DataRow>())["nro_tarjeta"]);
            // Both cronogram rows share entity E07 and differ only in the last column; only A07,
            // seeded with 0 there, is expected.
            Assert.Equal("A07", Assert.Single((await dao.GetArchivosCronograma(Fecha)).Rows.Cast<DataRow>(), r => r["entidad"].Equals("E07"))["archivo"]);
            InventarioContablePasivoVisa i = Assert.Single(await dao.GetInventarioContablePasivoVisa(Fecha));
            // CodEvevi is a long, hence 123456L in the expected tuple.
            Assert.Equal((1, 11, 123456L, 99.5m), (i.Orden, i.CodConciliacion, i.CodEvevi, i.Importe));
        }

        [Fact]
        public async Task Trabajo08_RendicionNacionCabal()
        {
            f.Sql(@"INSERT INTO adrendicion_nacion_cabal_cab VALUES ('2026-03-10','01/03','02/03','03/03','Monto');
                    INSERT INTO adrendicion_nacion_cabal VALUES ('2026-03-10','Salta',1,2,3,4.5,2),('2026-03-10','Jujuy',10,20,30,40,3);");
            var dao = f.CrearDAO();

            RendicionNacionCabalCabecera c = await dao.GetCabeceraRendicionNacionCabal(Fecha);
            Assert.Equal(("01/03", "02/03", "03/03", "Monto"), (c.FechaNumero1, c.FechaNumero2, c.FechaNumero3, c.Monto));
            // Detail rows are expected ordered by locality, Jujuy before Salta.
            Assert.Equal(new[] { "Jujuy 10 20 30 40 3", "Salta 1 2 3 4.5 2" },
                (await dao.GetDetalleRendicionNacionCabal(Fecha)).Select(d => $"{d.Localidad} {d.Monto1} {d.Monto2} {d.Monto3} {d.Monto4} {d.Cantidad}"));
            RendicionNacionCabalTotal t = await dao.GetTotalesRendicionNacionCabal(Fecha);
            // Totals are column sums with a fixed "TOTAL" label: 1+10=11, 2+20=22, 3+30=33,
            // 4.5+40=44.5 and 2+3=5.
            Assert.Equal(("TOTAL", 11m, 22m, 33m, 44.5m, 5), (t.Leyenda, t.Monto1, t.Monto2, t.Monto3, t.Monto4, t.Cantidad));
        }

        [Fact]
        public async Task Trabajo09_RendicionTotalCabal()
        {
            f.Sql("INSERT INTO adrendicion_totales_cabal VALUES ('2026-03-10','F1','F2','F3',1,2,3,4,5,6,7,8,9,10,11.5)");

            RendicionTotalCabalCabecera c = await f.CrearDAO().GetCabeceraRendicionTotalCabal(Fecha, "u09");

            // Each column of the single seeded row maps in order onto Fecha1..Fecha3 and
            // Monto1..Monto11.
            Assert.Equal(new object[] { "F1", "F2", "F3", 1m, 2m, 3m, 4m, 5m, 6m, 7m, 8m, 9m, 10m, 11.5m },
                new object[] { c.Fecha1, c.Fecha2, c.Fecha3, c.Monto1, c.Monto2, c.Monto3, c.Monto4, c.Monto5, c.Monto6, c.Monto7, c.Monto8, c.Monto9, c.Monto10, c.Monto11 });
        }

        [Fact]
        public async Task Trabajo10_TraeEIncorporaLasCobranzasDelCore()
        {
            // Two rows fall on 20260310 (yyyyMMdd) and one on the next day, which must not be
            // picked up.
            f.Sql("INSERT INTO adcobranzas_core VALUES ('20260310','A10',50),('20260310','B10',25.5),('20260311','C10',1)");
            var dao = f.CrearDAO();

            ResultadoEjecucion trae = await dao.GetCobranzasCORE(Fecha, "u10");
            Assert.Equal((0, "-."), (trae.CodigoRetorno, trae.Mensaje));
            // Only the two rows for Fecha reach the temporary table, tagged with the caller's
            // login.
            Assert.Equal(2, f.Sql("SELECT * FROM adcobr_in_as400_tmp WHERE login_modif = 'u10'").Rows.Count);

            ResultadoEjecucion incorpora = await dao.SetCobranzasCORE(Fecha, "u10");
            Assert.Equal((0, "-."), (incorpora.CodigoRetorno, incorpora.Mensaje));
            // Incorporated collections are expected to carry the file name "COBRAS400".
            Assert.Equal("COBRAS400", f.Sql("SELECT nom_arch FROM adcobranzas WHERE nro_cuenta = 'B10'").Rows[0][0]);

            ResultadoEjecucion api = await dao.SetCobranzasCOREAPI(Fecha, "u10");
            // Called after the two steps above, the API variant is expected to report nothing to
            // incorporate, with status 1.
            Assert.Equal((0, "-Sin cobranzas a incorporar.", 1), (api.CodigoRetorno, api.Mensaje, api.CodigoStatus));
        }

        [Fact]
        public async Task Trabajo11_PosicionDeudaContabilizadaBCRA()
        {
            f.Sql("INSERT INTO addeuda_contabilizada VALUES ('2026-03-12','20111',10),('2026-03-12','20111',5),('2026-03-12','20222',1)");

            ResultadoEjecucion r = await f.CrearDAO().PosicionDeudaContabilizadaBCRA(new DateTime(2026, 3, 12));

            // CUIT 20111 has two rows and 20222 one, so two output records are expected.
            Assert.Equal((0, "-2 registros generados en BCRACONT."), (r.CodigoRetorno, r.Mensaje));
            // The two 20111 rows are summed: 10 + 5 = 15.
            Assert.Equal("15", f.Sql("SELECT deuda FROM adoutput_bcracont WHERE cuit = '20111'").Rows[0][0]);
        }

        [Fact]
        public async Task Trabajo12_Cotizaciones()
        {
            f.Sql("INSERT INTO admonedas_adm VALUES (0,0,80),(0,2,2),(0,5,9)");
            var dao = f.CrearDAO();

            Monedas m = await dao.GetMonedaAdministradora();
            // Expected currency pair read from the seeded admonedas_adm rows.
            Assert.Equal((80, 2), (m.MonedaOrigen, m.MonedaDestino));

            ResultadoEjecucion bcra = await dao.SetCotizacionBCRA(new ResponseCotizacionBCRA { fecha = new DateTime(2026, 3, 12), cotizacionVenta = 1050.5f }, "u12");
            ResultadoEjecucion taltatix = await dao.SetCotizacionTALTATIX(new ResponseCotizacionTALTATIX { fecha = new DateTime(2026, 3, 12), cotizacionCompra = 990.25f, cotizacionVenta = 1010.75f }, "u12");
            Assert.Equal((1, 1, 1, 1), (bcra.CodigoRetorno, bcra.CodigoStatus, taltatix.CodigoRetorno, taltatix.CodigoStatus));
            // DBNull isn't a string, so `as string` turns the empty comprador_cot column into null
            // for the comparison. The date is stored in yyyyMMdd form.
            Assert.Equal(new object[] { "2", "20260312", null, "1050.5" }, f.Sql("SELECT cod_mon, fecha_cot, comprador_cot, vendedor_cot FROM adcotizaciones_bcra").Rows[0].ItemArray.Select(x => x as string));
            // 990.25 and 1010.75 are exact in float, so their text form matches without rounding.
            Assert.Equal(new object[] { "990.25", "1010.75" }, f.Sql("SELECT comprador_cot, vendedor_cot FROM adcotizaciones WHERE fecha_cot = '20260312'").Rows[0].ItemArray);
        }

        [Fact]
        public async Task Trabajo13_FechasDeCuentasDeOrdenYDiaHabil()
        {
            // One UTC date feeds both the holiday inserts and the expected value.
            DateTime hoy = DateTime.UtcNow.Date;
            // Marks each of the next six days as a holiday, leaving today+7 as the first candidate
            // working day.
            f.Sql("INSERT INTO adctasorden_fechas VALUES (1,'2026-01-15');" + string.Concat(Enumerable.Range(1, 6).Select(d => $"INSERT INTO adferiados VALUES ('{hoy.AddDays(d):yyyy-MM-dd}');")));
            DateTime habil = hoy.AddDays(7);
            // Worked example: if today+7 falls on a Saturday the expected day moves on to Monday,
            // today+9.
            while (habil.DayOfWeek == DayOfWeek.Saturday || habil.DayOfWeek == DayOfWeek.Sunday)
                habil = habil.AddDays(1);
            var dao = f.CrearDAO();

            Assert.Equal(new DateTime(2026, 1, 15), await dao.GetFechaCuentasOrden());
            Assert.Equal(habil, await dao.GetDiaHabil(1));
        }

        [Fact]
        public async Task Trabajo14_EjecucionMock()
        {
            // The row count is taken first because the table may already hold rows.
            int antes = f.Sql("SELECT * FROM adejecucion_mock").Rows.Count;

            Assert.True(await f.CrearDAO().EjecucionMock());

            Assert.Equal(antes + 1, f.Sql("SELECT * FROM adejecucion_mock").Rows.Count);
        }

        [Fact]
        public async Task Trabajo15_EjecutorDeProcedimientos()
        {
            // The procedure returns two result sets: the first echoes the input, and the second's
            // columns are named after the parameters.
            f.Procedimiento("adp_prueba_ejecutor", @"SELECT @S_20_nombre AS nombre;
                SELECT upper(@S_20_nombre) AS ""@S_20_nombre"", 'no vuelve' AS ""@S_20_salida"";");
            var sqlQuery = f.CrearSqlQuery();
            var lstParametros = new List<ParametroSQL>
            {
                new ParametroSQL("@S_20_nombre", "abc", 20, ParameterDirection.InputOutput),
                new ParametroSQL("@S_20_salida", null, 20, ParameterDirection.Output),
            };

            // The dictionary overload only passes inputs and returns the first result set.
            DataTable tabla = await sqlQuery.ExecuteStoreProcedureToDataTable("adp_prueba_ejecutor", new Dictionary<string, object> { ["@S_20_nombre"] = "xyz" });
            Assert.Equal("xyz", tabla.Rows[0]["nombre"]);

            var conTabla = await sqlQuery.ExecuteStoredProcedureToDataTableOutput("adp_prueba_ejecutor", lstParametros);
            Assert.Equal("abc", conTabla.ResultadosDataTable.Rows[0]["nombre"]);
            // Only the InputOutput parameter is expected back, upper-cased from the second result
            // set; the Output-only parameter is not returned despite its selected value.
            ParametroSQL p1 = Assert.Single(conTabla.Parametros);
            Assert.Equal(("@S_20_nombre", "ABC"), (p1.NombreParametro, p1.ValorParametro));

            // Same parameter list reused; the variant without a table is expected to return the
            // same single output.
            var sinTabla = await sqlQuery.ExecuteStoredProcedureOutput("adp_prueba_ejecutor", lstParametros);
            ParametroSQL p2 = Assert.Single(sinTabla.Parametros);
            Assert.Equal(("@S_20_nombre", "ABC"), (p2.NombreParametro, p2.ValorParametro));

            // The plain call is expected to report success as true.
            Assert.True(await sqlQuery.ExecuteStoredProcedure("adp_prueba_ejecutor", lstParametros));
        }
    }
}
