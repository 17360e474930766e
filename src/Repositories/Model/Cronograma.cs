/*
 * A plain schedule row in which every field is a string, FechaDesde and FechaHasta included, so no
 * date parsing or validation happens here.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class Cronograma
    {
        public string Administradora { get; set; }

        public string Entidad { get; set; }

        public string Archivo { get; set; }

        public string Cartera { get; set; }

        public string Perodicidad { get; set; }

        public string FechaDesde { get; set; }

        public string FechaHasta { get; set; }
    }


}
