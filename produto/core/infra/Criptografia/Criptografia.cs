/*
 * Declares a class with no members, so it holds no state or behaviour.
 */
namespace br.ixvanor.produto.core.infra.Criptografia
{
    public class Criptografia
    {
    }
}
