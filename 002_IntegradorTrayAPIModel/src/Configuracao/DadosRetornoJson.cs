/*
 * Classes shaped to receive the JSON status reply that ComunicaAPI deserializes; data has no
 * members, so its contents are dropped.
 */
namespace Integrador_TrayAPI.Model.Configuracao
{
	class DadosRetornoJson
	{
		public string status { get; set; }
		public string totalDuration { get; set; }
		public entries entries { get; set; }
	}

	class entries
	{
		public sqlserver sqlserver { get; set; }
		public string duration { get; set; }
		public string status { get; set; }
	}

	class sqlserver
	{
		public data data { get; set; }
	}

	class data
	{
	}
}
