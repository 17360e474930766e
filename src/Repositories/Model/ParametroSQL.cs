using System.Data;

namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    /// <summary>
    /// Describes one stored procedure parameter before it is added to a command.
    /// </summary>
    public class ParametroSQL
    {
        /// <summary>
        /// Defaults direction to Input; width stays 0 and the value null.
        /// </summary>
        public ParametroSQL()
        {
            this.Direccion = ParameterDirection.Input;
        }

        /// <summary>
        /// Construye un objeto del tipo parametro con los paramtros enviados de entrada.
        /// </summary>
        /// <param name="nombreParametro">Nombre que lleva el parametro.</param>
        /// <param name="valorParametro">Valor que se le envia al parámetro.</param>
        /// <param name="ancho">Ancho de datos del parámetro en la base de datos.</param>
        /// <param name="direccion">Dirección del parámetro [Input], [Output] o [InputOutput]. por defecto, [Input].</param>
        public ParametroSQL(string nombreParametro, object valorParametro, int ancho = 50, ParameterDirection direccion = ParameterDirection.Input)
        {
            this.NombreParametro = nombreParametro;
            this.ValorParametro = valorParametro;
            this.Ancho = ancho;
            this.Direccion = direccion;
        }        
        
        public string NombreParametro { get; set; }
        public object ValorParametro { get; set; }
        public int Ancho { get; set; }
        /// <summary>
        /// Not set by either constructor, so it stays 0 unless assigned.
        /// </summary>
        public int TipoDato { get; set; }
        public ParameterDirection Direccion { get; set; }
    }
}
