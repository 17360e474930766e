/*
 * Extension helpers that read SQL columns with NULL mapped to a default value, turn decimal flags
 * into bools, serialize lists and dictionaries to JSON, and return the host name.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;

namespace Com.Zalronex.Veldafen.BatchDesatendido
{
	public static class ExtensionMethods
	{
		public static T GetField<T>(this SqlDataReader reader, int columnOrder)
		{
			// A NULL column gives default(T), which is null for strings and nullable types and 0
			// for int or decimal.
			if (reader.IsDBNull(columnOrder))
				return default;

			return reader.GetFieldValue<T>(columnOrder);
		}

		public static bool ToBoolean<T>(this decimal valor)
		{
			if (valor == 1)
				return true;
			else
				return false;
		}

		public static bool ToBoolean<T>(this decimal? valor)
		{
			// A null valor compares false to 1, so null maps to false just as 0 or 2 do.
			if (valor == 1)
				return true;
			else
				return false;
		}

		public static string ListaToString<T>(this List<T> items)
		{
			return JsonConvert.SerializeObject(items);
		}

		public static string ListaToString(this Dictionary<string, object> oDiccionarioParametros)
		{
			return JsonConvert.SerializeObject(oDiccionarioParametros);
		}

		public static string GetTerminal()
		{
			return Dns.GetHostName();
		}
		        
	}
}
