/*
 * Declares a class with no members, holding no state or behavior.
 */
using BrireZa.Servico;
using CAD_MSSQL;

namespace Integrador_SAPB1.G3
{
    class DIAPI_CreditoCli
    {
    }
}
