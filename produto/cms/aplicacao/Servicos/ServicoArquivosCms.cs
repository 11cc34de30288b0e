/*
 * Keeps an image service and a language service, both received through the constructor and held in
 * read-only fields; no member in the class reads either of them.
 */
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Servicos;

namespace br.ixvanor.produto.cms.aplicacao.Servicos
{
    public class ServicoArquivosCms
    {
        private readonly ServicoImagem _servicoImagem;
        private readonly IServicoIdioma _servicoIdioma;

        public ServicoArquivosCms(ServicoImagem servicoImagem, IServicoIdioma servicoIdioma)
        {
            _servicoImagem = servicoImagem;
            _servicoIdioma = servicoIdioma;
        }
    }
}
