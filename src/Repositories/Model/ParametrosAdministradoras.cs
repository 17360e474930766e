/*
 * A flat record of one administradora's settings: contact data, folder paths, counters, and user,
 * date and terminal fields for both modification and confirmation. Only Cod_adm is a non-nullable
 * number. The other numbers and dates are nullable, so a NULL column can stay null instead of
 * becoming 0.
 */
using System;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class ParametrosAdministradoras
    {
        /// <summary>
        /// If this were read with GetField&lt;int&gt;, a NULL would come back as 0 rather than
        /// null, because GetField returns default(T).
        /// </summary>
        public int Cod_adm { get; set; }
        public string Descripcion { get; set; }
        public string Abreviatura { get; set; }
        public int? ValidoUsuarios { get; set; }
        public int? ValidoComercios { get; set; }
        public string Calle { get; set; }
        public int? Numero { get; set; }
        public string Piso { get; set; }
        public string Departamento { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string ContactoOperadores { get; set; }
        public string ContactoComercios { get; set; }
        public int? LimiteCredito { get; set; }
        public int? CodigoResidencia { get; set; }
        public int? Secuencia { get; set; }
        public string CarpetaPTF { get; set; }
        public string CarpetaTemporal { get; set; }
        public string CarpetaDisponibles { get; set; }
        public string CodigoPostalArg { get; set; }
        public int? CodigoPostal { get; set; }
        public string Localidad { get; set; }
        public int? Provincia { get; set; }
        public string CarpetaBCP { get; set; }
        public string CarpetaRechazos { get; set; }
        public string UsuarioModificacion { get; set; }
        /// <summary>
        /// DateTime? keeps a NULL date distinct, whereas with a plain DateTime, GetField would
        /// return DateTime.MinValue.
        /// </summary>
        public DateTime? FechaModificacion { get; set; }
        public string UsuarioConfirmacion { get; set; }
        public DateTime? FechaConfirmacion { get; set; }
        public string TerminalModificacion { get; set; }
        public string TerminalConfirmacion { get; set; }
        public int? ControlaFechaValor { get; set; }
        /// <summary>
        /// These three counters are int?, so null means no value was read, which is different from
        /// an actual 0.
        /// </summary>
        public int? UltimoNumeroCinta { get; set; }
        public int? UltimoNumeroSecuencia { get; set; }
        public int? UltimoNumeroSocio { get; set; }
        public string CodigoBCRA { get; set; }
        public int? CodigoPAC { get; set; }
        public int? CantidadCiclosResumenes { get; set; }
        public string CarpetaArchivoSalida { get; set; }
    }
}
