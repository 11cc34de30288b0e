/*
 * Declares a service class with no members of its own.
 */
namespace br.ixvanor.produto.core.infra.Servicos
{
    public class ServicoEventoOutlook
    {
    }
}
