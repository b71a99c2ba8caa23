/*
 * Constructing a Stock creates a communicationAPI inside a using block, which disposes it again as
 * soon as the block ends.
 */
using CAD_MSSQL;
using CSB;
using Integrador_Fenrevan.basicParameters;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Integrador_Fenrevan
{
    public class Stock
    {
        public Stock()
        {
            using (communicationAPI api = new communicationAPI())
            {

            }
        }
    }
}
