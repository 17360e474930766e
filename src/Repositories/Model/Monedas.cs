namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    /// <summary>
    /// Currency pair whose exchange rate is requested.
    /// </summary>
    public class Monedas
    {
        public int MonedaOrigen { get; set; }
        public int MonedaDestino { get; set; }

        /// <summary>
        /// Currency codes sent as @N_1_cod_mon; cod_mon 2 is the destination currency.
        /// </summary>
        public enum CodigoMonedaAdmin
        {
            Dolar = 2,
        }
    }
}
