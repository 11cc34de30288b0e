/*
 * Gathers the dependencies for this service: a unit of work, RepositorioCompetencia,
 * RepositorioCompetenciaOrigem, IRepositorioUsuario, RepositorioCargo and ServicoAuditoriaSistema.
 * The constructor stores each reference as given, without validation, so each must be supplied by
 * the caller. ServicoAuditoriaSistema in turn needs its own unit of work and repository to be
 * built.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoCompetencia
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioCompetencia _repositorioCompetencia;
        private readonly RepositorioCompetenciaOrigem _repositorioCompetenciaOrigem;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioCargo _repositorioCargo;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;

        public ServicoCompetencia(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioCompetencia repositorioCompetencia,
            RepositorioCompetenciaOrigem repositorioCompetenciaOrigem,
            IRepositorioUsuario repositorioUsuario,
            RepositorioCargo repositorioCargo,
            ServicoAuditoriaSistema servicoAuditoriaSistema)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCompetencia = repositorioCompetencia;
            _repositorioCompetenciaOrigem = repositorioCompetenciaOrigem;
            _repositorioUsuario = repositorioUsuario;
            _repositorioCargo = repositorioCargo;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
        }
    }
}
