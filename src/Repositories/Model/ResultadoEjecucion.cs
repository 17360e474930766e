/*
 * The outcome of one execution: a return code, a message and a status code.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class ResultadoEjecucion
    {
        public int CodigoRetorno { get; set; }
        public string Mensaje { get; set; }
        public int CodigoStatus { get; set; }
    }
}
