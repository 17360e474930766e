namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    /// <summary>
    /// Currency pair whose exchange rate is requested.
    /// </summary>
    public class Monedas
    {
        public int MonedaOrigen { get; set; }
        public int MonedaDestino { get; set; }
    }
}
