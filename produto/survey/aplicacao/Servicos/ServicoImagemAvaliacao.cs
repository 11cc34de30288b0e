/*
 * Holds the ServicoImagem given at construction in a read-only field.
 */
using br.ixvanor.produto.core.infra.Servicos;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoImagemAvaliacao
    {
        private readonly ServicoImagem _servicoImagem;

        public ServicoImagemAvaliacao(ServicoImagem servicoImagem)
        {
            _servicoImagem = servicoImagem;
        }
    }
}
