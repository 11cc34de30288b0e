/*
 * Pairs a unit of work with RepositorioAuditoriaSistema. ServicoCompetencia, ServicoConfiguracao,
 * ServicoEmpresa, ServicoMoeda and others take it as a dependency, so it must be constructible
 * before them.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoAuditoriaSistema
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioAuditoriaSistema _repositorioAuditoriaSistema;

        public ServicoAuditoriaSistema(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioAuditoriaSistema repositorioAuditoriaSistema)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioAuditoriaSistema = repositorioAuditoriaSistema;
        }
    }
}
