using System;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.aplicacao.Utilitarios;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.survey.dominio.Repositorios;
using OfficeOpenXml;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Fills the sheets of the participation (hours) report: the in-person, online and training
    /// indicators, and the consolidated views.
    /// </summary>
    public class ServicoOrquestradorRelatorioHorasParticipacao
    {
        private const string Issue = "Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)";

        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioAvaliacaoPesquisa _repositorioAvaliacaoPesquisa;
        private readonly IRepositorioAvaliacaoPesquisaResposta _repositorioAvaliacaoPesquisaResposta;
        private readonly IServicoDespesaTurma _servicoDespesaTurma;
        private readonly IIdioma _idioma;

        public ServicoOrquestradorRelatorioHorasParticipacao(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IRepositorioIdioma repositorioIdioma, IRepositorioCursoPresencial repositorioCursoPresencial,
            IRepositorioCursoOnline repositorioCursoOnline, IRepositorioUsuario repositorioUsuario,
            IRepositorioAvaliacaoPesquisa repositorioAvaliacaoPesquisa,
            IRepositorioAvaliacaoPesquisaResposta repositorioAvaliacaoPesquisaResposta,
            IServicoDespesaTurma servicoDespesaTurma, IIdioma idioma)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioIdioma = repositorioIdioma;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioUsuario = repositorioUsuario;
            _repositorioAvaliacaoPesquisa = repositorioAvaliacaoPesquisa;
            _repositorioAvaliacaoPesquisaResposta = repositorioAvaliacaoPesquisaResposta;
            _servicoDespesaTurma = servicoDespesaTurma;
            _idioma = idioma;
        }

        public void PreencherIndicadoresPresenciais(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros, int idIdioma,
            IQueryable<int> idsDosUsuariosRestritosPorPublico, bool possuiRestritosPorPublico)
        {
            throw new NotImplementedException(Issue);
        }

        public void PreencherIndicadoresOnline(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros,
            IQueryable<int> idsDosUsuariosRestritosPorPublico, bool possuiRestritosPorPublico)
        {
            throw new NotImplementedException(Issue);
        }

        public void PreencherIndicadoresTreinamentos(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros,
            IQueryable<int> idsDosUsuariosRestritosPorPublico, bool possuiRestritosPorPublico)
        {
            throw new NotImplementedException(Issue);
        }

        public void PreenchaDadosHorasParticipacoesConsolidadoVisaoGestor(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros)
        {
            throw new NotImplementedException(Issue);
        }

        public void PreencherDadosHorasParticipacoesConsolidado(ExcelWorkbook workbook, FiltrosRelatorioHorasParticipacoesDTO filtros, ArquivosUtil utilitarioDeArquivos)
        {
            throw new NotImplementedException(Issue);
        }
    }
}
