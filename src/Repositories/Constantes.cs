/*
 * Fixed names for the batch: stored procedure names grouped in STORED_PROCEDURES, a program code
 * in CONSTANTES, and enums that name the numeric codes carried by step and parameter records. Each
 * name is a static get-only property that returns the same literal on every call. Callers read
 * them like constants, but they cannot be used where a compile-time constant is required, such as
 * case labels or attribute arguments.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories
{
	public class Constantes
	{

		public class STORED_PROCEDURES
		{
			public static string PASOS_A_EJECUTAR
			{
				get { return "Adp_ADPasosBatch_s"; }
			}

			public static string PARAMETRIA_PASOS
			{
				get { return "ADPasosBatch_Procesos_Param_s"; }
			}

			public static string PASO_A_EJECUTAR
			{
				get { return "adp_adprox_sec_ejec_s1"; }
			}

			public static string VALIDACION_USUARIO
			{
				get { return "adp_adusu_oper_s"; }
			}

			public static string GRABA_LOG_PROCESOS
			{
				get { return "adp_GrabaLog_sp"; }
			}

			public static string GRABA_PROXIMA_SECUENCIA_EJECUCION
			{
				get { return "sp_adprox_sec_ejec_u"; }
			}

			public static string GRABA_PASO_EN_EJECUCION
			{
				get { return "adp_adstatus_batch_iu"; }
			}

			public static string DEPURA_TABLA_STATUS_BATCH
			{
				get { return "adp_adstatus_batch_d"; }
			}

			public static string PERMISOS_USUARIO
			{
				get { return "adp_permisos_web"; }
			}

			public static string RUTA_SALIDA
			{
				get { return "adp_GetRutaSalida_s"; }
			}

			public static string DESARROLLO_TASA_CERO
			{
				get { return "adp_excel_desarrollo_tasacero"; }
			}

			public static string TIPOS_PRODUCTOS_RECARGABLES
			{
				get { return "adp_adtipos_prod_recargable_s"; }
			}

			public static string TARJETAS_RECARGABLES_VISA
			{
				get { return "adp_tarjetas_recargables_visa_excel"; }
			}

			public static string TARJETAS_RECARGABLES_CABAL
			{
				get { return "adp_tarjetas_recargables_cabal_excel"; }
			}

			public static string TARJETAS_RECARGABLES_TUYA
			{
				get { return "adp_tarjetas_recargables_tuya_excel"; }
			}

			public static string RENDICION_NACION_CABAL
			{
				get { return "adp_rendicion_nacion_cabal_excel"; }
			}

			public static string PARAMETROS_VELDAFEN
			{
				get { return "adap_adparam_s"; }
			}

			public static string COBRANZAS_CORE
			{
				get { return "adp_trae_cobranzas_as400_s"; }
			}

			public static string AVANZA_PASO
			{
				get { return "adp_ADSecuenciaEjec_i"; }
			}

			public static string PROCESA_COBROS_CORE
			{
				get { return "adp_cobr_in_as400_tmp_sc"; }
			}

			public static string PROCESA_COBROS_CORE_API
			{
				get { return "adp_incorpora_cobranzas_core"; }
			}

			public static string RENDICION_TOTAL_CABAL
			{
				get { return "adp_rendicion_totales_cabal_excel"; }
			}

			public static string CRONOGRAMA
			{
				get { return "adp_archivosnoproc_s"; }
			}

			public static string POSICION_DEUDA
			{
				get { return "ADP_OUTPUT_BCRACONT_SC"; }
			}

			public static string GETMONEDAS_ADMIN
			{
				get { return "adp_admonedas_adm_s"; }
			}

			public static string SET_COTIZACION_BCRA
			{
				get { return "adp_adcotizaciones_bcra_iu"; }
			}

			public static string SET_COTIZACION_TALTATIX
			{
				get { return "adp_adcotizaciones_iu"; }
			}

			public static string GET_FECHA_CUENTAS_ORDEN
			{
				get { return "adp_api_ctasorden_core_s"; }
			}

			public static string GET_DIA_HABIL
			{
				get { return "adp_devuelve_diahabil"; }
			}

			public static string INVENTARIO_CONTABLE_PASIVO_VISA
			{
				get { return "ADP_InventarioContablePasivoVI"; }
			}

	    }

		public class CONSTANTES
		{
			public static string CODIGO_PROGRAMA
			{
				get { return "BADE0001"; }
			}

		}

		/// <summary>
		/// Parametria.AccionFallo is a decimal, so it has to be converted before it is compared:
		/// (AccionPostFallo)(int)2m is ContinuarPasoSiguiente, and a value other than 1 or 2 casts
		/// to an unnamed member instead of failing.
		/// </summary>
		public enum AccionPostFallo
		{
			DetenerProcesoyRetomarPaso = 1,
			ContinuarPasoSiguiente = 2,
		}

		/// <summary>
		/// The values are not contiguous: 4 to 9 and 11 to 19 have no member, so casting such a
		/// number gives an unnamed value and Enum.IsDefined returns false for it.
		/// </summary>
		public enum EstadosPaso
		{
			/// <summary>
			/// Error is 0, so a default-initialized EstadosPaso, or a zero code, reads as Error
			/// rather than as no state.
			/// </summary>
			Error = 0,
			Ok = 1,
			Notas = 2,
			Rechazos = 3,
			EnEjecucion = 10,
			NoSeEjecuta = 20,
		}

		/// <summary>
		/// ParametriaProcesosSQL.TipoDato and ParametroSQL.TipoDato are int, so they cast straight
		/// to this enum: 3 gives TipoFecha, while 0 or 7 give unnamed values.
		/// </summary>
		public enum TipoDeDatos
		{
			TipoString = 1,
			TipoNumerico = 2,
			TipoFecha = 3,
			ResultadoFuncion = 4,
			ParametroStored = 5,
			ScriptdeEjecucion = 6,
		}

		/// <summary>
		/// Kind of value of a step's procedure parameter, read from column 4 of the parameter rows.
		/// </summary>
		public enum TipoValor
		{
			/// <summary>
			/// ParametriaProcesosSQL.TipoValor is a decimal, so 2m needs (TipoValor)(int)2m to give
			/// Variable.
			/// </summary>
			FijoTipoInput = 1,
			Variable = 2,
		}

		/// <summary>
		/// Administradora codes sent as @n_2_cod_adm.
		/// </summary>
		public enum Administradora
		{
			Visa = 1,
			Cabal = 2,
			Tuya = 3,
		}

		/// <summary>
		/// Part of the Nacion Cabal settlement asked for, sent as @operacion.
		/// </summary>
		public enum TipoRendicionCabalNacion
		{
			Cabecera = 1,
			Detalle = 2,
			Totales = 3,
		}

		/// <summary>
		/// Part of the total Cabal settlement asked for, sent as @N_1_operacion.
		/// </summary>
		public enum TipoRendicionTotalCabal
		{
			Cabecera = 1,
		}

	}
}
