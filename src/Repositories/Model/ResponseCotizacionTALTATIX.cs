/*
 * Has the same fields as the BCRA quote: a dated currency pair, a float sell rate and a nullable
 * buy rate.
 */
using System;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class ResponseCotizacionTALTATIX
    {
        public DateTime fecha { get; set; }
        public int monedaOrigen { get; set; }
        public int monedaDestino { get; set; }
        public float cotizacionVenta { get; set; }
        public float? cotizacionCompra { get; set; }
    }
}
