/*
 * Declares the data-access contract for the unattended batch. It covers reading step
 * parametrization and procedure parameters, running a step's stored procedure, and recording log
 * text, step status and the next execution sequence. It also covers reading or writing business
 * data keyed by date, user or pAdministradora. Every member except GetParametrosOutput returns a
 * Task and is awaited by callers. GetParametrosOutput takes the OutputStoredProcedure shape that
 * ISqlQuery methods produce and yields a ResultadoEjecucion synchronously.
 */
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories;
using static Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Constantes;
using Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model;
using System.Data;

namespace Com.Zalronex.Veldafen.BatchDesatendido
{
    public interface IDAO
    {
        public Task<List<Parametria>> ObtenerParametriaAEjecutar(string pCodigoPaso, string pAvance);

        /// <summary>
        /// pFechaParametro is nullable and optional, so callers may omit the date and null is
        /// passed.
        /// </summary>
        public Task<List<ParametriaProcesosSQL>> ObtenerParametrosSP(string pCodigoPaso, string pUsuario, DateTime? pFechaParametro = null);

        /// <summary>
        /// pParametriaProcesos uses the same element type that ISqlQuery's name-encoded
        /// ExecuteStoredProcedureOutput overload accepts.
        /// </summary>
        public Task<ResultadoEjecucion> EjecutarProcesoSqlBatch(string pStoredProcedure, List<ParametriaProcesosSQL> pParametriaProcesos, decimal pSecuencia, string pDescripcionPaso);

        public Task<string> ObtenerNumeroUltimoPasoEjecutado();

        public Task<bool> PermisoUsuario(string pUsuario);

        /// <summary>
        /// pAgregaTabs is nullable and optional; omitting it passes null.
        /// </summary>
        public Task<bool> GrabaLogStoredProcedure(int pMarcaGrabaLog, int pLimpiaProcesamientoPrevio, string pNombreStoredProcedure, string pTextoLog, int? pAgregaTabs = null);

        public Task<bool> GrabaProximaSecuenciaEjecucion(int pNumeroPaso, string pDescripcionPaso, string pCodigoPrograma, string pUsuarioEjecucion);

        public Task<bool> AvanzaProximoPaso(string pPaso);

        public Task<bool> EjecucionMock();

        public Task<DataTable> GetParametrosVeldafen();

        /// <summary>
        /// Overloaded by the version further down that takes a pAdministradora code.
        /// </summary>
        public Task<DataTable> GetParametrosAdministradoras();

        /// <summary>
        /// The only synchronous member; it works on an already obtained OutputStoredProcedure
        /// rather than querying.
        /// </summary>
        public ResultadoEjecucion GetParametrosOutput(Repositories.Constants.OutputStoredProcedure oOutputStoredProcedure);
        public Task<ResultadoEjecucion> GetCobranzasCORE(DateTime pFecha, string pUsuario);
        public Task<DataTable> GetRegistrosTasaCero();

        public Task<ResultadoEjecucion> SetCobranzasCORE(DateTime pFecha, string pUsuario);
        public Task<RendicionNacionCabalCabecera> GetCabeceraRendicionNacionCabal(DateTime pFecha);
        public Task<RendicionTotalCabalCabecera> GetCabeceraRendicionTotalCabal(DateTime pFecha, string pUsuario);
        public Task<List<RendicionNacionCabalDetalle>> GetDetalleRendicionNacionCabal(DateTime pFecha);
        public Task<DataTable> GetRendicionNacionCabal(DateTime pFecha, int pOperacion);
        public Task<DataTable> GetRendicionTotalCabal(DateTime pFecha, int pOperacion, string pUsuario);
        public Task<RendicionNacionCabalTotal> GetTotalesRendicionNacionCabal(DateTime pFecha);
        public Task<DataTable> GetTiposProductoRecargable(int pAdministradora);
        public Task<DataTable> GetTarjetasRecargables(DateTime pFecha, int pAdministradora, int pCodigoOrigen);
        public Task<string> GetRutaSalida(int pAdministradora);
        public Task<DataTable> GetArchivosCronograma(DateTime pFecha);
        public Task<DataTable> GetParametrosAdministradoras(int pAdministradora);

        /// <summary>
        /// pHoraInicio and pHoraFin are both nullable, so either time may be left unset when a
        /// status row is written.
        /// </summary>
        public Task<bool> GrabaPasoEnTablaDeStatus(Parametria pParametriaPaso, DateTime? pHoraInicio, DateTime? pHoraFin, string pUsuario, EstadosPaso pStatus, string pObservaciones);

        public Task<ResultadoEjecucion> PosicionDeudaContabilizadaBCRA(DateTime pFecha);

        public Task<Monedas> GetMonedaAdministradora();

        public Task<ResultadoEjecucion> SetCotizacionBCRA(ResponseCotizacionBCRA responseCotizacionBCRA, string pUsuario);

        public Task<ResultadoEjecucion> SetCotizacionTALTATIX(ResponseCotizacionTALTATIX responseCotizacionTALTATIX, string pUsuario);

        public Task<DateTime> GetFechaCuentasOrden();

        public Task<ResultadoEjecucion> SetCobranzasCOREAPI(DateTime pFecha, string pUsuario);

        public Task<List<InventarioContablePasivoVisa>> GetInventarioContablePasivoVisa(DateTime pFecha);

        public Task<DateTime> GetDiaHabil(int pDias);
    }
}
