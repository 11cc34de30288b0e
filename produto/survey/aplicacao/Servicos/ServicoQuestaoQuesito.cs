/*
 * An application service that stores a unit of work, a RepositorioQuestaoQuesito, the language
 * service and the audit service in read-only fields set by its constructor.
 * ServicoAvaliacaoPesquisa takes this service and also takes a RepositorioQuestaoQuesito directly.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoQuestaoQuesito
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioQuestaoQuesito _repositorioQuestaoQuesito;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;

        public ServicoQuestaoQuesito(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioQuestaoQuesito repositorioQuestaoQuesito,
            IServicoIdioma servicoIdioma,
            ServicoAuditoriaSistema servicoAuditoriaSistema)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioQuestaoQuesito = repositorioQuestaoQuesito;
            _servicoIdioma = servicoIdioma;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
        }
    }
}
