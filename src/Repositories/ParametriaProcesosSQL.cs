namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories
{
	/// <summary>
	/// One parameter of a step's stored procedure, linked to the step by CodigoPaso.
	/// </summary>
	public class ParametriaProcesosSQL
	{
		// se declara [set] publico para poder recuir los registros. En realidad no deberían ser modificados una vez cargados desde la base de datos
		public string CodigoPaso { get; set; }
		public decimal Secuencia { get; set; }
		public string NombreParametro { get; set; }
		public string ValorParametro { get; set; }
		public decimal TipoValor { get; set; }
		public decimal Direccion { get; set; }
		/// <summary>
		/// Holds a TipoDeDatos value.
		/// </summary>
		public int TipoDato { get; set; }

	}
}
