using Integrador_TrayAPI.Model.Configuracao;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Integrador_TrayAPI.Model
{
    class ComunicaAPI : IDisposable
    {
		//Método responsável por chamar as APIs de Cadastro custumizadas na Tray
		public async Task ChamaAPI(string URI, string Metodo)
        {
			// Only "GET" is handled; any other method value returns without making a request.
			if (Metodo == "GET")
            {
				//Chama os métodos de cadastro
				using (var client = new HttpClient())
				{
					client.DefaultRequestHeaders.Accept.Clear();
					client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

					// A non-success status is not thrown; the method simply completes without
					// reading the body.
					HttpResponseMessage response = await client.GetAsync(URI);

					if (response.IsSuccessStatusCode)
					{
						//Recebe o JSON com status das procedures executadas
						string JSON = response.Content.ReadAsStringAsync().Result;

						//Recebe o JSON para objeto
						DadosRetornoJson dadosRetorno = JsonConvert.DeserializeObject<DadosRetornoJson>(JSON);
					}
				}
			}
        }

		/// <summary>
		/// Holds no resources of its own; Dispose only suppresses finalization so the type can be
		/// used in a using block.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
