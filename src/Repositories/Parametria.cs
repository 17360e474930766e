namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories
{
	/// <summary>
	/// One configured batch step as read from the database.
	/// </summary>
	public class Parametria
	{
		// se declara [set] publico para poder recuir los registros. En realidad no deberían ser modificados una vez cargados desde la base de datos
		public string CodigoPaso { get; set; }
		public string Descripcion { get; set; }
		/// <summary>
		/// Numeric columns stay decimal as read; flags such as SeEjecuta are turned into bool with
		/// ToBoolean, where only 1 is true.
		/// </summary>
		public decimal Secuencia { get; set; }
		public decimal SeEjecuta { get; set; }
		public decimal AccionFallo { get; set; }
		/// <summary>
		/// Nullable, and null counts as false with ToBoolean.
		/// </summary>
		public decimal? SeDetiene { get; set; }	
		public decimal TipoAccion { get; set; }		
		public string NombreStoredProcedure { get; set; }
		public string StoredPreValidacion { get; set; }
		public decimal SeEjecutaTask { get; set; }
		public decimal Disponible { get; set; }

	}
}
