/*
 * A totals row with the same shape of amounts and count as the detail row, but labelled by Leyenda
 * instead of Localidad.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class RendicionNacionCabalTotal
    {
        public string Leyenda { get; set; }
        public decimal Monto1 { get; set; }
        public decimal Monto2 { get; set; }
        public decimal Monto3 { get; set; }
        public decimal Monto4 { get; set; }
        public int Cantidad { get; set; }
    }
}
