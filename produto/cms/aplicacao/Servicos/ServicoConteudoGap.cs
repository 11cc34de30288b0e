/*
 * Holds RepositorioConteudoGap, the content repository, the language service and the unit of work,
 * each set once in the constructor and read-only afterwards. No member here reads them, and the
 * constructor checks none of them for null.
 */
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace br.ixvanor.produto.cms.aplicacao.Servicos
{
    public class ServicoConteudoGap
    {
        private readonly RepositorioConteudoGap _repositorioConteudoGap;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly RepositorioConteudo _repositorioConteudo;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public ServicoConteudoGap(
            RepositorioConteudoGap repositorioConteudoGap,
            IServicoIdioma servicoIdioma,
            RepositorioConteudo repositorioConteudo,
            IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioConteudoGap = repositorioConteudoGap;
            _servicoIdioma = servicoIdioma;
            _repositorioConteudo = repositorioConteudo;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
