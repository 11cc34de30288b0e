/*
 * Wraps ServicoMoeda; ServicoMoedaCustoGanho in turn is built on this class.
 */
namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoMoedaValor
    {
        private readonly ServicoMoeda _servicoMoeda;

        public ServicoMoedaValor(ServicoMoeda servicoMoeda)
        {
            _servicoMoeda = servicoMoeda;
        }
    }
}
