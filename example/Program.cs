/*
 * Runs the program once for the user named by the first argument, after a permission check. Each
 * step whose flag allows it is marked running, gets its stored-procedure parameters and is run. It
 * is then marked Ok or Error with the procedure's message, and the program moves past it only when
 * it succeeded.
 */
using Com.Zalronex.Veldafen.BatchDesatendido;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Helper;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using static Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constantes;

// One pass of the batch's steps through the data-access layer, as its caller would run it:
// dotnet run --project example -- USUARIO
string sUsuario = args[0];
IConfiguration oConfig = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
using ILoggerFactory oLoggerFactory = LoggerFactory.Create(b => b.AddConfiguration(oConfig.GetSection("Logging")).AddConsole());
IDAO oDAO = new DAO(oLoggerFactory.CreateLogger<DAO>(), new SqlQuery(oLoggerFactory.CreateLogger<SqlQuery>(), oConfig));

if (!await oDAO.PermisoUsuario(sUsuario))
{
    Console.WriteLine($"El usuario {sUsuario} no tiene permiso para ejecutar {CONSTANTES.CODIGO_PROGRAMA}.");
    return;
}

// Avance "0": every step of the program, from the first sequence on.
foreach (Parametria oPaso in await oDAO.ObtenerParametriaAEjecutar(CONSTANTES.CODIGO_PROGRAMA, "0"))
{
    // SeEjecuta is a decimal flag; a step it turns off leaves no status row at all.
    if (!oPaso.SeEjecuta.ToBoolean<decimal>())
        continue;

    DateTime dInicio = DateTime.Now;
    // Both status writes share dInicio, so they describe one run; this first one has no end time
    // yet.
    await oDAO.GrabaPasoEnTablaDeStatus(oPaso, dInicio, null, sUsuario, EstadosPaso.EnEjecucion, "");
    List<ParametriaProcesosSQL> lstParametros = await oDAO.ObtenerParametrosSP(oPaso.CodigoPaso, sUsuario);
    ResultadoEjecucion oResultado = await oDAO.EjecutarProcesoSqlBatch(oPaso.NombreStoredProcedure, lstParametros, oPaso.Secuencia, oPaso.Descripcion);
    bool bOk = oResultado.CodigoRetorno == 0;
    await oDAO.GrabaPasoEnTablaDeStatus(oPaso, dInicio, DateTime.Now, sUsuario, bOk ? EstadosPaso.Ok : EstadosPaso.Error, oResultado.Mensaje);
    // Any return code but 0 records Error and leaves the program at this step.
    if (bOk)
        await oDAO.AvanzaProximoPaso(oPaso.CodigoPaso);

    Console.WriteLine($"{oPaso.CodigoPaso} {oPaso.Descripcion}: CodigoRetorno={oResultado.CodigoRetorno} CodigoStatus={oResultado.CodigoStatus} Mensaje={oResultado.Mensaje}");
}
