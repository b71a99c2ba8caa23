
/*
 * Declares a class with no members, holding no state or behavior.
 */
namespace Integrador_SAPB1.G3
{
    public class DIAPI_Fornecedores
    {
    }
}
