using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha;
using br.ixvanor.produto.lms.dominio.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Writes the consolidated learning path report as CSV files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelTrilhaConsolidado
    {
        /// <summary>
        /// The rows of one file, each file becoming one worksheet.
        /// </summary>
        public const int LinhasPorArquivo = 1000000;

        private readonly FiltroRelatorioTrilhasDTO _filtros;
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;
        private readonly IServicoDadosSensiveis _servicoDadosSensiveis;

        public ServicoExportarCSVRelTrilhaConsolidado(FiltroRelatorioTrilhasDTO filtros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma,
            IServicoDadosSensiveis servicoDadosSensiveis)
        {
            _filtros = filtros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
            _servicoDadosSensiveis = servicoDadosSensiveis;
        }

        /// <summary>
        /// One line per enrolment (';' between fields, UTF-8): the 31 columns of the template,
        /// the grade of each sub-path (the dynamic columns, titled by the sub-paths) and the final
        /// grade; documents masked as the sensitive data setting says. At least one file.
        /// </summary>
        public RelatorioCSVTrilhaConsolidadoDTO Exporte()
        {
            var repositorio = ServiceLocator.Current.GetInstance<IRepositorioRelConsolidadoTrilhas>();
            var subTrilhas = repositorio.ObterQtdeRelatorioAvaliacoesDapper(_filtros.IdTrilha, _idioma.Id);
            var notas = repositorio.ObterRelatorioAvaliacoesDapper(_filtros.IdTrilha).ToList();
            var linhas = repositorio.ObterRelatorioDeTrilhaConsolidado(_filtros).Select(dado => new object[]
                {
                    dado.Matricula, _servicoDadosSensiveis.Mascarar(dado.Documento), dado.Nome, dado.Email, dado.Empresa, dado.Diretoria, dado.Departamento,
                    dado.Cargo, dado.NiveDeCargo, dado.EmpresaUnidade, dado.Pais, dado.Estado, dado.Cidade, dado.Status, dado.DataAdmissao?.ToString("dd/MM/yyyy"),
                    dado.VinculoTrilha, dado.Inscricao, _servicoDadosSensiveis.Mascarar(dado.DocumentoLider), dado.MatriculaLider, dado.NomeLider, dado.EmailLider,
                    dado.StatusTrilha, dado.Progresso, dado.TotalConteudos, dado.QuantidadeConcluido, dado.QuantidadePendente,
                    dado.CentroCusto, dado.DepartamentoNiveis, dado.QuantidadeEmAndamento, dado.DataConclusao, dado.ProgressoConteudoIndividual
                }
                .Concat(subTrilhas.Select(subTrilha => notas.FirstOrDefault(nota => nota.IdUsuario == dado.IdUsuario && nota.IdSubTrilha == subTrilha.IdSubTrilha)?.Nota?.ToString("N2")))
                .Concat(new object[] { dado.NotaAvaliacaoFinal }));

            return new RelatorioCSVTrilhaConsolidadoDTO
            {
                ListaDeDiretoriosCSV = EscrevaArquivosCSV(_diretorio, "Relatorio_Consolidado_{0}.csv", linhas),
                ListaDeColunasDinamicas = subTrilhas.Select(subTrilha => subTrilha.Titulo ?? string.Empty).ToList()
            };
        }

        /// <summary>
        /// The rows of one file as the product setting QuantidadeDeLinhasPorArquivoCSV says
        /// (LinhasPorArquivo when it is not set to a positive number).
        /// </summary>
        public static int ObtenhaLinhasPorArquivo(IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            int linhasPorArquivo;
            return int.TryParse(repositorioConfiguracoesProdutos.ObterValor("QuantidadeDeLinhasPorArquivoCSV"), out linhasPorArquivo) && linhasPorArquivo > 0 ? linhasPorArquivo : LinhasPorArquivo;
        }

        /// <summary>
        /// Writes the lines into files of at most linhasPorArquivo lines, fields without ';' or line
        /// breaks, and returns their paths; no line still gives one (empty) file.
        /// </summary>
        public static List<string> EscrevaArquivosCSV(string diretorio, string padraoNome, IEnumerable<IEnumerable<object>> linhas, int linhasPorArquivo = LinhasPorArquivo)
        {
            Directory.CreateDirectory(diretorio);
            var arquivos = new List<string>();
            StreamWriter escritor = null;
            var linhasNoArquivo = 0;
            try
            {
                foreach (var linha in linhas)
                {
                    if (escritor == null || linhasNoArquivo == linhasPorArquivo)
                    {
                        escritor?.Dispose();
                        arquivos.Add(Path.Combine(diretorio, string.Format(padraoNome, arquivos.Count + 1)));
                        escritor = new StreamWriter(arquivos.Last(), false, new UTF8Encoding(false));
                        linhasNoArquivo = 0;
                    }

                    escritor.WriteLine(string.Join(";", linha.Select(campo => (campo?.ToString() ?? string.Empty).Replace(";", ",").Replace("\r", " ").Replace("\n", " "))));
                    linhasNoArquivo++;
                }
            }
            finally
            {
                escritor?.Dispose();
            }

            if (!arquivos.Any())
            {
                arquivos.Add(Path.Combine(diretorio, string.Format(padraoNome, 1)));
                File.WriteAllText(arquivos.Last(), string.Empty);
            }

            return arquivos;
        }
    }
}
