/*
 * One typed result row that holds two int codes, a long CodEvevi and a decimal Importe.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class InventarioContablePasivoVisa
    {
        public int Orden { get; set; }
        public int CodConciliacion { get; set; }
        public long CodEvevi { get; set; }
        public decimal Importe { get; set; }
    }
}
