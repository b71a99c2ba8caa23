/*
 * Plain holder for two settable string properties, with no logic or validation.
 */
namespace Integracao_IfoodMercado
{
    class Parametros
    {
        public string Param { get; set; }
        public string Param_aux { get; set; }
    }
}
