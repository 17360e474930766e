/*
 * A detail row for one Localidad with four decimal amounts and an int count, unlike the header,
 * which is all strings.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class RendicionNacionCabalDetalle
    {
        public string Localidad { get; set; }
        public decimal Monto1 { get; set; }
        public decimal Monto2 { get; set; }
        public decimal Monto3 { get; set; }
        public decimal Monto4 { get; set; }
        public int Cantidad { get; set; }
    }
}
