/*
 * Application service for a student's courses. It is built with repositories for students,
 * courses, classroom and online courses, individual tracks, classroom enrollments, users and
 * tracks, together with an area access service and a course action history service. Its one public
 * operation passes the user id straight to RepositorioAluno.ObterCursosDoAluno and returns that
 * list unchanged.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using System.Collections.Generic;
using br.ixvanor.produto.lms.dominio.DTO;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoAluno
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        /// <summary>
        /// This is the only dependency that ObtenhaCursosDoAluno uses.
        /// </summary>
        private readonly RepositorioAluno _repositorioAluno;
        private readonly RepositorioCurso _repositorioCurso;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly RepositorioTrilhaIndividual _repositorioTrilhaIndividual;
        private readonly IRepositorioMatriculaCursoPresencial _repositorioMatriculaCursoPresencial;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioTrilha _repositorioTrilha;
        private readonly ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema _servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema;
        private readonly ServicoCursoAcaoHistorico _servicoCursoAcaoHistorico;
        private readonly RepositorioCursoOnlineAluno _repositorioCursoOnlineAluno;

        /// <summary>
        /// Stores each dependency without checks. Every repository and service arrives ready-made,
        /// so whoever builds them decides how each one is wired to a unit of work.
        /// </summary>
        public ServicoAluno(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioAluno repositorioAluno,
            RepositorioCurso repositorioCurso,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            IRepositorioCursoOnline repositorioCursoOnline,
            RepositorioTrilhaIndividual repositorioTrilhaIndividual,
            IRepositorioMatriculaCursoPresencial repositorioMatriculaCursoPresencial,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioTrilha repositorioTrilha,
            ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema,
            ServicoCursoAcaoHistorico servicoCursoAcaoHistorico,
            RepositorioCursoOnlineAluno repositorioCursoOnlineAluno)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioAluno = repositorioAluno;
            _repositorioCurso = repositorioCurso;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioTrilhaIndividual = repositorioTrilhaIndividual;
            _repositorioMatriculaCursoPresencial = repositorioMatriculaCursoPresencial;
            _repositorioUsuario = repositorioUsuario;
            _repositorioTrilha = repositorioTrilha;
            _servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema = servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema;
            _servicoCursoAcaoHistorico = servicoCursoAcaoHistorico;
            _repositorioCursoOnlineAluno = repositorioCursoOnlineAluno;
        }

        public List<CursoDoAlunoDTO> ObtenhaCursosDoAluno(int idUsuario)
        {
            // The list is passed through as it is. Its content and order, including the empty
            // case, come entirely from RepositorioAluno.
            return _repositorioAluno.ObterCursosDoAluno(idUsuario);
        }
    }
}
