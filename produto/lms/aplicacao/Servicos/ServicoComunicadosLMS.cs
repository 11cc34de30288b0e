/*
 * Takes nine collaborators and keeps them in readonly fields that stay fixed for the life of the
 * instance. They are course, student and user repositories plus language, cryptography,
 * calendar-event, class-expense and layout-theme services. ServicoCursoPresencial receives one
 * instance through its own constructor.
 */
using br.ixvanor.produto.core.aplicacao.Servicos.Personalizacoes;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Criptografia;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoComunicadosLMS
    {
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        /// <summary>
        /// RepositorioAluno is taken as a concrete class, unlike the interface-typed course
        /// repositories beside it, so it cannot be replaced through an interface.
        /// </summary>
        private readonly RepositorioAluno _repositorioAluno;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly Criptografia _criptografia;
        private readonly ServicoEventoOutlook _servicoEventoOutlook;
        private readonly IRepositorioUsuario _repositorioUsuario;
        /// <summary>
        /// Typed as the interface that ServicoDespesaTurma implements, so this field reaches a
        /// class's expense total shared among its enrolled students, in the currency of its
        /// expenses.
        /// </summary>
        private readonly IServicoDespesaTurma _servicoDespesaTurma;
        private readonly ServicoTemaLayout _servicoTemaLayout;

        /// <summary>
        /// Each argument is stored as given with no null check, so a null collaborator stays null
        /// in its field.
        /// </summary>
        public ServicoComunicadosLMS(
            IRepositorioCursoPresencial repositorioCursoPresencial,
            IRepositorioCursoOnline repositorioCursoOnline,
            RepositorioAluno repositorioAluno,
            IServicoIdioma servicoIdioma,
            Criptografia criptografia,
            ServicoEventoOutlook servicoEventoOutlook,
            IRepositorioUsuario repositorioUsuario,
            IServicoDespesaTurma servicoDespesaTurma,
            ServicoTemaLayout servicoTemaLayout)
        {
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioAluno = repositorioAluno;
            _servicoIdioma = servicoIdioma;
            _criptografia = criptografia;
            _servicoEventoOutlook = servicoEventoOutlook;
            _repositorioUsuario = repositorioUsuario;
            _servicoDespesaTurma = servicoDespesaTurma;
            _servicoTemaLayout = servicoTemaLayout;
        }
    }
}
