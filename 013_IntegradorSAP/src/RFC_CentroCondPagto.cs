/*
 * Declares the public class RFC_CentroCondPagto with an empty body, so it has no members.
 */
using SAP.Middleware.Connector;
using Validar = CSB.Validar;


using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;
using PREENCHIMENTO = CSB.Parametros.PREENCHIMENTO;

namespace Integrador_SAP
{
    public class RFC_CentroCondPagto
    {
        
    }
}
