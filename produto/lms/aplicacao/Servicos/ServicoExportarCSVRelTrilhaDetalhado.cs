using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using CommonServiceLocator;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Writes the detailed learning path report as CSV files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelTrilhaDetalhado
    {
        private readonly FiltroRelatorioTrilhasDTO _filtros;
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;
        private readonly IRepositorioConfiguracao _repositorioConfiguracao;
        private readonly IServicoDadosSensiveis _servicoDadosSensiveis;

        public ServicoExportarCSVRelTrilhaDetalhado(FiltroRelatorioTrilhasDTO filtros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma,
            IRepositorioConfiguracao repositorioConfiguracao, IServicoDadosSensiveis servicoDadosSensiveis)
        {
            _filtros = filtros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
            _repositorioConfiguracao = repositorioConfiguracao;
            _servicoDadosSensiveis = servicoDadosSensiveis;
        }

        /// <summary>
        /// The paths of the CSV files written: one line per enrolment and content, the 33 columns
        /// of the template, states as texts of the language, documents masked as the sensitive data
        /// setting says. At least one file.
        /// </summary>
        public List<string> Exporte()
        {
            var linhas = ServiceLocator.Current.GetInstance<IServicoRelatoriosTrilha>().ObterUsuariosRelatorioDetalhado(_filtros).Select(item => new object[]
            {
                item.Matricula, _servicoDadosSensiveis.Mascarar(item.Documento), item.Nome, item.Email, item.Empresa, item.CentroCusto,
                string.Join(" / ", item.DepartamentoNiveis), item.Cargo, item.Nivel, item.Unidade, item.Pais, item.Estado, item.Cidade,
                Texto(item.Situacao), item.DataAdmissao == default ? string.Empty : item.DataAdmissao.ToString("dd/MM/yyyy"), Texto(item.VinculoTrilhaAtual ? "atual" : "historico"),
                item.Inscricao.ToString("dd/MM/yyyy"), _servicoDadosSensiveis.Mascarar(item.LiderDocumento), item.LiderMatricula, item.LiderNome, item.LiderEmail,
                item.Subtrilha, Texto(item.TipoConteudoTrilha), item.TituloConteudo, item.Requisito, item.Mandatorio ? "Mandatório" : "Extra",
                Texto(item.StatusConteudo), item.Nota, item.PrazoDeRealizacao, item.DiasRestantes, Avaliacao(item.AvaliacaoPre), Avaliacao(item.AvaliacaoPos), Texto(item.Pesquisas)
            });

            return ServicoExportarCSVRelTrilhaConsolidado.EscrevaArquivosCSV(_diretorio, "Relatorio_Detalhado_{0}.csv", linhas);
        }

        /// <summary>An assessment's grade with two decimals, as the first layout writes it; what is no number, the NA text.</summary>
        private string Avaliacao(string valor)
        {
            return string.IsNullOrWhiteSpace(valor) ? string.Empty
                : decimal.TryParse(valor.Replace(".", ","), NumberStyles.Number, new CultureInfo("pt-BR"), out var nota) ? nota.ToString("F2") : Texto("NA");
        }

        private string Texto(string nome)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(nome, _idioma.Sigla)?.ResourceValue ?? nome;
        }
    }
}
