/*
 * Gives the portfolio report its curriculum data: the user's latest curriculum row, the internal
 * company data and the professional history. ServicoRelatorioPortfolio first asks for the
 * curriculum and then passes its Id to ObtenhaHistoricoProfissional, but only when a curriculum
 * was found. ObtenhaDadosInternos looks up by user id on its own. Each method hands straight to
 * one repository and adds no logic, so the repositories decide what comes back null, empty or
 * formatted. An instance holds no state beyond its injected dependencies, which are fixed at
 * construction.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.portifolio.persistencia.Repositorios;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;
using br.ixvanor.produto.portifolio.dominio.Entidades;

namespace br.ixvanor.produto.portifolio.aplicacao.Servicos
{
    public class ServicoCurriculo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        /// <summary>
        /// Reads the Curriculo table. Both ObtenhaCurriculo and ObtenhaDadosInternos go through it,
        /// and each of its calls opens and disposes its own read-only connection.
        /// </summary>
        private readonly RepositorioCurriculo _repositorioCurriculo;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioPais _repositorioPais;
        private readonly RepositorioFormacaoAcademicaCurso _repositorioFormacaoAcademicaCurso;
        private readonly RepositorioFormacaoAcademicaInstituicao _repositorioFormacaoAcademicaInstituicao;
        private readonly RepositorioFormacaoAcademicaNivel _repositorioFormacaoAcademicaNivel;
        private readonly RepositorioInstituicaoIdioma _repositorioInstituicaoIdioma;
        private readonly RepositorioInstituicaoExtracurricular _repositorioInstituicaoExtracurricular;
        private readonly RepositorioPortifolioAreasInteresse _repositorioPortifolioAreasInteresse;
        private readonly RepositorioPosicao _repositorioPosicao;
        private readonly ServicoCursoExtracurricular _servicoCursoExtracurricular;
        private readonly ServicoPortifolioComunicados _servicoPortifolioComunicados;
        private readonly ServicoFerramenta _servicoFerramenta;
        private readonly ServicoEmpresa _servicoEmpresa;
        private readonly RepositorioCursoExtracurricular _repositorioCursoExtracurricular;
        private readonly RepositorioCursoExtracurricularGrupo _repositorioCursoExtracurricularGrupo;
        private readonly ServicoHobbie _servicoHobbie;
        private readonly RepositorioPortifolioHistoricoProfissionalEmpresa _repositorioPortifolioHistoricoProfissionalEmpresa;
        /// <summary>
        /// Source of the positions that ObtenhaHistoricoProfissional wraps; it is queried by
        /// curriculum id, not by user id.
        /// </summary>
        private readonly RepositorioPortifolioHistoricoProfissionalCargo _repositorioPortifolioHistoricoProfissionalCargo;
        private readonly RepositorioPortifolioDocenciaOcupacao _repositorioPortifolioDocenciaOcupacao;
        private readonly RepositorioPortifolioPublicoAlvoDocencia _repositorioPortifolioPublicoAlvoDocencia;
        private readonly RepositorioProducaoAcademicaPublicacoesTipo _repositorioProducaoAcademicaPublicacoesTipo;
        private readonly RepositorioProducaoAcademicaArea _repositorioProducaoAcademicaArea;
        private readonly RepositorioCertificacao _repositorioCertificacao;

        /// <summary>
        /// Takes every dependency by injection and keeps each one in a readonly field, so none can
        /// be swapped after construction.
        /// </summary>
        public ServicoCurriculo(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioCurriculo repositorioCurriculo,
            IRepositorioUsuario repositorioUsuario,
            RepositorioPais repositorioPais,
            RepositorioFormacaoAcademicaCurso repositorioFormacaoAcademicaCurso,
            RepositorioFormacaoAcademicaInstituicao repositorioFormacaoAcademicaInstituicao,
            RepositorioFormacaoAcademicaNivel repositorioFormacaoAcademicaNivel,
            RepositorioInstituicaoIdioma repositorioInstituicaoIdioma,
            RepositorioInstituicaoExtracurricular repositorioInstituicaoExtracurricular,
            RepositorioPortifolioAreasInteresse repositorioPortifolioAreasInteresse,
            RepositorioPosicao repositorioPosicao,
            ServicoCursoExtracurricular servicoCursoExtracurricular,
            ServicoPortifolioComunicados servicoPortifolioComunicados,
            ServicoFerramenta servicoFerramenta,
            ServicoEmpresa servicoEmpresa,
            RepositorioCursoExtracurricular repositorioCursoExtracurricular,
            RepositorioCursoExtracurricularGrupo repositorioCursoExtracurricularGrupo,
            ServicoHobbie servicoHobbie,
            RepositorioPortifolioHistoricoProfissionalEmpresa repositorioPortifolioHistoricoProfissionalEmpresa,
            RepositorioPortifolioHistoricoProfissionalCargo repositorioPortifolioHistoricoProfissionalCargo,
            RepositorioPortifolioDocenciaOcupacao repositorioPortifolioDocenciaOcupacao,
            RepositorioPortifolioPublicoAlvoDocencia repositorioPortifolioPublicoAlvoDocencia,
            RepositorioProducaoAcademicaPublicacoesTipo repositorioProducaoAcademicaPublicacoesTipo,
            RepositorioProducaoAcademicaArea repositorioProducaoAcademicaArea,
            RepositorioCertificacao repositorioCertificacao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCurriculo = repositorioCurriculo;
            _repositorioUsuario = repositorioUsuario;
            _repositorioPais = repositorioPais;
            _repositorioFormacaoAcademicaCurso = repositorioFormacaoAcademicaCurso;
            _repositorioFormacaoAcademicaInstituicao = repositorioFormacaoAcademicaInstituicao;
            _repositorioFormacaoAcademicaNivel = repositorioFormacaoAcademicaNivel;
            _repositorioInstituicaoIdioma = repositorioInstituicaoIdioma;
            _repositorioInstituicaoExtracurricular = repositorioInstituicaoExtracurricular;
            _repositorioPortifolioAreasInteresse = repositorioPortifolioAreasInteresse;
            _repositorioPosicao = repositorioPosicao;
            _servicoCursoExtracurricular = servicoCursoExtracurricular;
            _servicoPortifolioComunicados = servicoPortifolioComunicados;
            _servicoFerramenta = servicoFerramenta;
            _servicoEmpresa = servicoEmpresa;
            _repositorioCursoExtracurricular = repositorioCursoExtracurricular;
            _repositorioCursoExtracurricularGrupo = repositorioCursoExtracurricularGrupo;
            _servicoHobbie = servicoHobbie;
            _repositorioPortifolioHistoricoProfissionalEmpresa = repositorioPortifolioHistoricoProfissionalEmpresa;
            _repositorioPortifolioHistoricoProfissionalCargo = repositorioPortifolioHistoricoProfissionalCargo;
            _repositorioPortifolioDocenciaOcupacao = repositorioPortifolioDocenciaOcupacao;
            _repositorioPortifolioPublicoAlvoDocencia = repositorioPortifolioPublicoAlvoDocencia;
            _repositorioProducaoAcademicaPublicacoesTipo = repositorioProducaoAcademicaPublicacoesTipo;
            _repositorioProducaoAcademicaArea = repositorioProducaoAcademicaArea;
            _repositorioCertificacao = repositorioCertificacao;
        }

        /// <summary>
        /// The user's curriculum; null when the user has none.
        /// </summary>
        public Curriculo ObtenhaCurriculo(int idUsuario)
        {
            // Delegates to RepositorioCurriculo.ObterPorUsuario. When a user has several
            // curricula, that method picks the row with the highest Id, loading only Id, IdUsuario
            // and DataAlteracao.
            return _repositorioCurriculo.ObterPorUsuario(idUsuario);
        }

        /// <summary>
        /// Never returns null. When no user has this id the repository yields an empty
        /// DadosInternosDTO, and otherwise Admissao arrives already formatted as dd/MM/yyyy; an
        /// admission on 1 February 2015 becomes "01/02/2015".
        /// </summary>
        public DadosInternosDTO ObtenhaDadosInternos(int idUsuario)
        {
            // The query joins the user's current position to its job title, unit and department.
            // The values therefore reflect the user's position at query time, not anything stored
            // on the curriculum row.
            return _repositorioCurriculo.ObterDadosInternos(idUsuario);
        }

        /// <summary>
        /// Expects a curriculum id, not a user id; the caller takes it from ObtenhaCurriculo. The
        /// wrapping DTO is always new, while Posicoes is whatever the cargo repository returns for
        /// that curriculum.
        /// </summary>
        public HistoricoProfissionalDTO ObtenhaHistoricoProfissional(int idCurriculo)
        {
            return new HistoricoProfissionalDTO { Posicoes = _repositorioPortifolioHistoricoProfissionalCargo.ObterPorCurriculo(idCurriculo) };
        }
    }
}
