/*
 * The shapes of a paged API response: a date range, one page of clients and the paging details.
 */
using System;
using System.Collections.Generic;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class ResponseClienteCuentasOrden
    {
        public DateTime fechaDesde { get; set; }
        public DateTime fechaHasta { get; set; }
        public List<Cliente> clientes { get; set; }
        public Paginado paginado { get; set; }
    }
    /// <summary>
    /// Counters that describe the returned page against totalRegistros; all of them are int, so a
    /// field missing from the JSON deserializes to 0.
    /// </summary>
    public class Paginado
    {
        public int totalRegistros { get; set; }
        public int paginaActual { get; set; }
        public int primerRegistroPag { get; set; }
        public int registroPrPag { get; set; }
        public int ultimoRegistroPag { get; set; }
        public int siguientesRegistros { get; set; }
        public int cantidadPaginas { get; set; }
    }

    public class Cliente
    {
        public int orden { get; set; }
        /// <summary>
        /// cuit is a long because an 11-digit number exceeds the int maximum of 2147483647.
        /// </summary>
        public long cuit { get; set; }
        public DateTime fechaAsiento { get; set; }
        public DateTime fechaPase { get; set; }
    }
}
