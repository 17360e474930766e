/*
 * Settings for external API access: a base address, four per-service string entries, and a nested
 * Token whose Key is a single string.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class ApiSettings
    {
        public string Base { get; set; }
        public string CotizacionBCRA { get; set; }
        public string CotizacionTALTATIX { get; set; }
        public string CuentasOrden { get; set; }
        public string Cobros { get; set; }
        public Token Token { get; set; }
    }

    public class Token
    {
        public string Key { get; set; }
    }
}
