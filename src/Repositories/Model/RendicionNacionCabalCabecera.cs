/*
 * A header row held entirely as strings, Monto included, so its values stay unparsed.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class RendicionNacionCabalCabecera
    {
        public string FechaNumero1 { get; set; }
        public string FechaNumero2 { get; set; }
        public string FechaNumero3 { get; set; }
        public string Monto { get; set; }
    }
}
