/*
 * Holds four repositories in readonly fields set by the constructor: course payments by users,
 * users, courses and user balances. ServicoCursoAcaoHistorico receives this service, and
 * RepositorioCurso is the same type that ServicoCurso and ServicoDeCursoBase take.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoCursoUsuarioPagamento
    {
        private readonly RepositorioCursoUsuarioPagamento _repositorioCursoUsuarioPagamento;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioCurso _repositorioCurso;
        private readonly RepositorioUsuarioSaldo _repositorioUsuarioSaldo;

        public ServicoCursoUsuarioPagamento(
            RepositorioCursoUsuarioPagamento repositorioCursoUsuarioPagamento,
            IRepositorioUsuario repositorioUsuario,
            RepositorioCurso repositorioCurso,
            RepositorioUsuarioSaldo repositorioUsuarioSaldo)
        {
            _repositorioCursoUsuarioPagamento = repositorioCursoUsuarioPagamento;
            _repositorioUsuario = repositorioUsuario;
            _repositorioCurso = repositorioCurso;
            _repositorioUsuarioSaldo = repositorioUsuarioSaldo;
        }
    }
}
