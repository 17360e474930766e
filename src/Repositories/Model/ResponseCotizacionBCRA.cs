/*
 * A dated quote for a currency pair, with a non-nullable float sell rate and a nullable buy rate.
 */
using System;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class ResponseCotizacionBCRA
    {
        public DateTime fecha { get; set; }
        public int monedaOrigen { get; set; }
        public int monedaDestino { get; set; }
        public float cotizacionVenta { get; set; }
        public float? cotizacionCompra { get; set; }

    
    }
}
