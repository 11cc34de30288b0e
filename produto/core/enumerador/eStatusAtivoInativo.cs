/*
 * A two-state status with fixed numbers; its default value, 0, is Inativo.
 */
namespace br.ixvanor.produto.core.enumerador
{
    public enum eStatusAtivoInativo
    {
        Inativo = 0,
        Ativo = 1
    }
}
