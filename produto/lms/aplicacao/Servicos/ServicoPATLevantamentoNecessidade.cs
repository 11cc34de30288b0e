/*
 * Gathers the collaborators that ServicoPATLevantamentoNecessidade keeps for the lifetime of an
 * instance: the unit of work, user, language, course and plan repositories, and the language
 * service. Each one comes in through the constructor and is kept in a readonly field, and building
 * an instance runs no other logic.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// An instance can only exist once all eleven collaborators have been built, because none of
    /// them is created inside the class or looked up later.
    /// </summary>
    public class ServicoPATLevantamentoNecessidade
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioIdioma _repositorioIdioma;
        /// <summary>
        /// RepositorioCategoriaUnica, RepositorioPATLevantamentoNecessidade, RepositorioCurso and
        /// RepositorioCursosPatLevantamento are typed as concrete classes, not interfaces. Whatever
        /// builds this service must therefore supply instances of exactly those classes or their
        /// subclasses.
        /// </summary>
        private readonly RepositorioCategoriaUnica _repositorioCategoriaUnica;
        private readonly RepositorioPATLevantamentoNecessidade _repositorioPATLevantamentoNecessidade;
        private readonly RepositorioCurso _repositorioCurso;
        private readonly RepositorioCursosPatLevantamento _repositorioCursosPatLevantamento;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly IRepositorioPAT _repositorioPAT;

        /// <summary>
        /// Arguments are stored without null checks, so a null passed here stays null in the
        /// matching field. Because the fields are readonly, this is the only place they can ever be
        /// set.
        /// </summary>
        public ServicoPATLevantamentoNecessidade(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioIdioma repositorioIdioma,
            RepositorioCategoriaUnica repositorioCategoriaUnica,
            RepositorioPATLevantamentoNecessidade repositorioPATLevantamentoNecessidade,
            RepositorioCurso repositorioCurso,
            RepositorioCursosPatLevantamento repositorioCursosPatLevantamento,
            IServicoIdioma servicoIdioma,
            IRepositorioCursoOnline repositorioCursoOnline,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            IRepositorioPAT repositorioPAT)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuario = repositorioUsuario;
            _repositorioIdioma = repositorioIdioma;
            _repositorioCategoriaUnica = repositorioCategoriaUnica;
            _repositorioPATLevantamentoNecessidade = repositorioPATLevantamentoNecessidade;
            _repositorioCurso = repositorioCurso;
            _repositorioCursosPatLevantamento = repositorioCursosPatLevantamento;
            _servicoIdioma = servicoIdioma;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioPAT = repositorioPAT;
        }
    }
}
