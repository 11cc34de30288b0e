/*
 * Declares a class with no members, injected into ServicoCurriculo.
 */
namespace br.ixvanor.produto.portifolio.aplicacao.Servicos
{
    public class ServicoPortifolioComunicados
    {
    }
}
