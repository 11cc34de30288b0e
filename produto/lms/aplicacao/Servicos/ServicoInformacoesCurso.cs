/*
 * Keeps nine collaborators in readonly fields: the online and in-person course repositories,
 * ServicoAluno, ServicoConfiguracao, the user repository, RepositorioCursoOnlineAluno,
 * RepositorioCursoCusto, RepositorioCursoGanho and the language repository. It only stores them
 * and declares no operations.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoInformacoesCurso
    {
        /// <summary>
        /// The two course repositories, the user repository and the language repository are
        /// interfaces, so any implementation can be injected; the other five fields bind to their
        /// concrete classes or subclasses.
        /// </summary>
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly ServicoAluno _servicoAluno;
        private readonly ServicoConfiguracao _servicoConfiguracao;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioCursoOnlineAluno _repositorioCursoOnlineAluno;
        private readonly RepositorioCursoCusto _repositorioCursoCusto;
        private readonly RepositorioCursoGanho _repositorioCursoGanho;
        private readonly IRepositorioIdioma _repositorioIdioma;

        /// <summary>
        /// Copies each argument to its readonly field in parameter order; a null is accepted and
        /// kept.
        /// </summary>
        public ServicoInformacoesCurso(
            IRepositorioCursoOnline repositorioCursoOnline,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            ServicoAluno servicoAluno,
            ServicoConfiguracao servicoConfiguracao,
            IRepositorioUsuario repositorioUsuario,
            RepositorioCursoOnlineAluno repositorioCursoOnlineAluno,
            RepositorioCursoCusto repositorioCursoCusto,
            RepositorioCursoGanho repositorioCursoGanho,
            IRepositorioIdioma repositorioIdioma)
        {
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _servicoAluno = servicoAluno;
            _servicoConfiguracao = servicoConfiguracao;
            _repositorioUsuario = repositorioUsuario;
            _repositorioCursoOnlineAluno = repositorioCursoOnlineAluno;
            _repositorioCursoCusto = repositorioCursoCusto;
            _repositorioCursoGanho = repositorioCursoGanho;
            _repositorioIdioma = repositorioIdioma;
        }
    }
}
