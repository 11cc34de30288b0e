/*
 * Wraps ServicoMoedaValor, which in turn wraps ServicoMoeda; the constructor only stores it.
 */
namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoMoedaCustoGanho
    {
        private readonly ServicoMoedaValor _servicoMoedaValor;

        public ServicoMoedaCustoGanho(ServicoMoedaValor servicoMoedaValor)
        {
            _servicoMoedaValor = servicoMoedaValor;
        }
    }
}
