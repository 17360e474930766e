/*
 * The single header row of the total Cabal settlement: three dates kept as strings, two int
 * counts, and eleven decimal amounts identified only by their position.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class RendicionTotalCabalCabecera
    {
        public string Fecha1 { get; set; }
        public string Fecha2 { get; set; }
        public string Fecha3 { get; set; }
        public int Cantidad1 { get; set; }
        public int Cantidad2 { get; set; }
        /// <summary>
        /// Monto1 to Monto11 are decimal, so sums over them keep exact cents with no float
        /// rounding.
        /// </summary>
        public decimal Monto1 { get; set; }
        public decimal Monto2 { get; set; }
        public decimal Monto3 { get; set; }
        public decimal Monto4 { get; set; }
        public decimal Monto5 { get; set; }
        public decimal Monto6 { get; set; }
        public decimal Monto7 { get; set; }
        public decimal Monto8 { get; set; }
        public decimal Monto9 { get; set; }
        public decimal Monto10 { get; set; }
        public decimal Monto11 { get; set; }
    }
}
