/*
 * Declares an empty class with only a parameterless constructor.
 */
using CSB;

namespace Integrador_WooCommerce.Integradores
{
    public class Clientes
    {
        public Clientes()
        {

        }
    }
}
