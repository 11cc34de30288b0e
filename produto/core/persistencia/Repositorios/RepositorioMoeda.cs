/*
 * Gathers, behind one constructor, the unit of work and the repositories of coin gains, coin
 * costs, course payment values, account movements and user balances, which are imported from the
 * core, cms, lms and survey persistence namespaces. With this one injected object, a caller can
 * reach all of them through a single instance. The constructor stores each dependency in a
 * readonly field of the matching name and runs no checks, so null arguments are kept as given.
 */
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios.Premios;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioMoeda
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioAvaliacaoPesquisaGanho _repositorioAvaliacaoPesquisaGanho;
        private readonly RepositorioCadastroComplementarGanho _repositorioCadastroComplementarGanho;
        private readonly RepositorioConteudoBaseCusto _repositorioConteudoBaseCusto;
        private readonly RepositorioConteudoBaseGanho _repositorioConteudoBaseGanho;
        private readonly RepositorioCursoCusto _repositorioCursoCusto;
        private readonly RepositorioCursoGanho _repositorioCursoGanho;
        private readonly RepositorioCursoUsuarioPagamentoValor _repositorioCursoUsuarioPagamentoValor;
        private readonly RepositorioPremioCampanhaCusto _repositorioPremioCampanhaCusto;
        private readonly RepositorioTrilhaCusto _repositorioTrilhaCusto;
        /// <summary>
        /// Reads a user's UsuarioConta and UsuarioSaldo and saves accounts, movements and balances
        /// with SaveOrUpdate on its own unit of work's session.
        /// </summary>
        private readonly RepositorioUsuarioContaMovimentacao _repositorioUsuarioContaMovimentacao;
        /// <summary>
        /// Its shown code keeps only a unit of work and declares no methods.
        /// </summary>
        private readonly RepositorioUsuarioSaldo _repositorioUsuarioSaldo;

        /// <summary>
        /// RepositorioUsuarioContaMovimentacao and RepositorioUsuarioSaldo also take an
        /// IUnidadeDeTrabalho in their constructors. If they are given the same instance as this
        /// class, all of their session work goes through one Sessao. Every argument must be built
        /// before this constructor runs.
        /// </summary>
        public RepositorioMoeda(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioAvaliacaoPesquisaGanho repositorioAvaliacaoPesquisaGanho,
            RepositorioCadastroComplementarGanho repositorioCadastroComplementarGanho,
            RepositorioConteudoBaseCusto repositorioConteudoBaseCusto,
            RepositorioConteudoBaseGanho repositorioConteudoBaseGanho,
            RepositorioCursoCusto repositorioCursoCusto,
            RepositorioCursoGanho repositorioCursoGanho,
            RepositorioCursoUsuarioPagamentoValor repositorioCursoUsuarioPagamentoValor,
            RepositorioPremioCampanhaCusto repositorioPremioCampanhaCusto,
            RepositorioTrilhaCusto repositorioTrilhaCusto,
            RepositorioUsuarioContaMovimentacao repositorioUsuarioContaMovimentacao,
            RepositorioUsuarioSaldo repositorioUsuarioSaldo)
        {
            // The assignments below follow the parameter order and have no side effects, so their
            // order does not matter.
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioAvaliacaoPesquisaGanho = repositorioAvaliacaoPesquisaGanho;
            _repositorioCadastroComplementarGanho = repositorioCadastroComplementarGanho;
            _repositorioConteudoBaseCusto = repositorioConteudoBaseCusto;
            _repositorioConteudoBaseGanho = repositorioConteudoBaseGanho;
            _repositorioCursoCusto = repositorioCursoCusto;
            _repositorioCursoGanho = repositorioCursoGanho;
            _repositorioCursoUsuarioPagamentoValor = repositorioCursoUsuarioPagamentoValor;
            _repositorioPremioCampanhaCusto = repositorioPremioCampanhaCusto;
            _repositorioTrilhaCusto = repositorioTrilhaCusto;
            _repositorioUsuarioContaMovimentacao = repositorioUsuarioContaMovimentacao;
            _repositorioUsuarioSaldo = repositorioUsuarioSaldo;
        }
    }
}
