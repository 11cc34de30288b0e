/*
 * Wraps a ServicoImagem, received through the constructor and kept in a readonly field, and
 * declares nothing else.
 */
using br.ixvanor.produto.core.infra.Servicos;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoImagemCurso
    {
        private readonly ServicoImagem _servicoImagem;

        public ServicoImagemCurso(ServicoImagem servicoImagem)
        {
            _servicoImagem = servicoImagem;
        }
    }
}
