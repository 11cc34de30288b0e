/*
 * Builds a yearly training investment report as an Excel workbook from a template, with one sheet
 * for in-person classes and one for online courses. Exportar sets the report language, loads the
 * client logo from the user's company theme, then fills each sheet's header (title, issue date,
 * logo, translated labels in rows 3 to 5) before its listing. Each listing builds a DataTable
 * whose columns are defined by position in ObterTabela and writes it from a fixed start cell
 * through CarregarTabela. The language in _idiomaCorrente is shared state: Exportar replaces it,
 * and ObterResource and the expense mapping read it, so calls on one instance affect each other.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.DTO;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Enumerators;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using OfficeOpenXml;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;
using br.ixvanor.produto.lms.dominio.DTO;
using System.Collections.Generic;
using System.Data;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.infra.Mappers;
using br.ixvanor.produto.lms.dominio.ObjetosValor;
using CommonServiceLocator;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarInvestimento : IExportarInvestimento
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly IServicoDespesaTurma _servicoDespesaTurma;
        private readonly IServicoDespesa _servicoDespesa;
        private readonly IRepositorioIdioma _repositorioIdioma;
        /// <summary>
        /// Not readonly because each Exportar call replaces it with the requested language.
        /// </summary>
        private IIdioma _idiomaCorrente;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarInvestimento(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioCursoOnline repositorioCursoOnline,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            IServicoDespesaTurma servicoDespesaTurma,
            IRepositorioIdioma repositorioIdioma,
            IServicoDespesa servicoDespesa,
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioUsuario = repositorioUsuario;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _servicoDespesaTurma = servicoDespesaTurma;
            _servicoDespesa = servicoDespesa;
            _repositorioIdioma = repositorioIdioma;
            // Default language until Exportar chooses one: the first language from ObterTodos,
            // with ObterIdiomaCorrente used only when that element is null.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        /// <summary>
        /// Sheet names and cell addresses have to match the layout of the Excel template.
        /// </summary>
        internal class ExportarInvestimentoConstantes
        {
            public const string AbaPresencial = "Presenciais";
            public const string AbaOnline = "On-line";
            public const string Titulo = "B1";
            public const string DataRelatorioPresencial = "H1";
            public const string DataRelatorioOnline = "G1";
            public const string ListagemPresencial = "A5";
            public const string ListagemOnline = "A7";
            public const string imagemLogo = "A1";
        }
        /// <summary>
        /// Template rows whose non-empty cells are treated as translation keys and overwritten with
        /// translated text.
        /// </summary>
        readonly int[] HeaderRange = new[] { 3, 4, 5 };

        #region IExportarInvestimento

        public Byte[] Exportar(FiltrosRelatorioHorasParticipacoesDTO filtros, int idUsuarioLogado, int idIdioma)
        {
            // Falls back to the first registered language when ObterPorId returns null for
            // idIdioma.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            // The theme comes from the user in the filters and is null when that user has no
            // Posicao.
            var empresaTema = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(empresaTema, eTipoProjetoLogoCliente.Lms);

            // The workbook is opened from the template's full path and changed inside the
            // callback, and the byte array this call returns is the method's result.
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateRelatorioInvestimentoTreinamentos),
                workbook =>
                {
                    var presencialWorksheet = workbook.Worksheets[ExportarInvestimentoConstantes.AbaPresencial];
                    // Header first, listing second, for each sheet: the header pass translates
                    // rows 3 to 5, and the listings start at A5 and A7.
                    PreencherCabecalhoRelatorioInvestimentoTreinamentos(presencialWorksheet, logoCliente, filtros.Ano, ObterResource("presenciais"));
                    PreencherRelatorioInvestimentoTreinamentoPresenciais(presencialWorksheet, filtros, ExportarInvestimentoConstantes.ListagemPresencial, idUsuarioLogado);

                    var onlineWorksheet = workbook.Worksheets[ExportarInvestimentoConstantes.AbaOnline];
                    PreencherCabecalhoRelatorioInvestimentoTreinamentos(onlineWorksheet, logoCliente, filtros.Ano, ObterResource("Online"));
                    PreencherRelatorioInvestimentoTreinamentoOnline(onlineWorksheet, filtros, ExportarInvestimentoConstantes.ListagemOnline, idUsuarioLogado);
                    // The logo is disposed only here, after both sheets have used it.
                    logoCliente.Dispose();
                });

        }

        private void PreencherCabecalhoRelatorioInvestimentoTreinamentos(ExcelWorksheet worksheet, Image logoCliente, int ano, string tipo)
        {

            // With a translated title "Investment in training" and tipo "In-person", ano 2023
            // gives "Investment in training In-person/2023"; ano 0 means no year filter, so no
            // year is appended.
            var titulo = $"{ObterResource("investimentoEmTreinamentos")} {tipo}";

            if (ano != 0)
            {
                titulo = $"{titulo}/{ano}";
            }

            worksheet.SetValue(ExportarInvestimentoConstantes.Titulo, titulo);
            // The online sheet takes the date in G1, the classroom sheet in H1.
            if (worksheet.Name == ExportarInvestimentoConstantes.AbaOnline)
            {
                worksheet.SetValue(ExportarInvestimentoConstantes.DataRelatorioOnline, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            }
            else
            {
                worksheet.SetValue(ExportarInvestimentoConstantes.DataRelatorioPresencial, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            }

            // A resized copy is drawn on the sheet, and the using block disposes that copy after
            // AddPicture.
            using (var logoClienteRedimencionado = logoCliente.Redimensionar(113, 39))
            {
                var picture = worksheet.Drawings.AddPicture("logoCliente", logoClienteRedimencionado);
                // The offsets are top and left in pixels: the top is set to 19 minus half the
                // height, so a 39-pixel-high image gives 19 - 19 = 0 with integer division.
                picture.SetPosition(19 - logoClienteRedimencionado.Height / 2, 1);
            }

            HeaderRange.Each(row =>
            {

                // Scans every column up to the last used column in each header row.
                Enumerable.Range(1, worksheet.Dimension.End.Column)
                        .Each(column =>
                        {
                            var cellText = worksheet.Cells[row, column].GetValue<string>();
                            if (cellText.IsNotNullOrEmpty())
                            {
                                try
                                {
                                    // The cell text is turned into a resource key with ToCamelCase
                                    // and Resourcefy and replaced by its translation.
                                    var chaveTraducaoCelula = cellText.ToCamelCase().Resourcefy();
                                    var valorTraducaoCelula = ObterResource(chaveTraducaoCelula);

                                    worksheet.SetValue(row, column, valorTraducaoCelula);
                                }
                                catch (Exception e)
                                {
                                    // When the lookup throws, the error goes to the console and
                                    // the cell keeps its template text, so one bad key does not
                                    // stop the export.
                                    Console.WriteLine(e);
                                }
                            }
                        });
            });
        }
        /// <summary>
        /// dataHora holds hour and minute text, in that order, and only the date part of data is
        /// kept: ["08","30"] with 10/05/2023 gives 10/05/2023 08:30:00. int.Parse throws on text
        /// that is not a number.
        /// </summary>
        private DateTime ObtenhaDataCompletaDaAgenda(string[] dataHora, DateTime data)
        {
            var hora = int.Parse(dataHora[0]);
            var minuto = int.Parse(dataHora[1]);

            return new DateTime(data.Year, data.Month, data.Day, hora, minuto, 0);
        }

        private string ObterResource(string resourceName)
        {
            // Looks up the resource by name and the current language's Sigla and returns its
            // ResourceValue.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        #endregion
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarInvestimento
    {
        /// <summary>
        /// One row per in-person class of the year: course, class, start, end, enrolled, workload,
        /// its expenses by type (in the report's language), currency, cost per participant and total.
        /// </summary>
        private void PreencherRelatorioInvestimentoTreinamentoPresenciais(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros, string celulaListagem, int idUsuarioLogado)
        {
            // The mapper comes from the service locator and gives each expense's description in
            // the current language.
            var mapeamentoDespesa = ServiceLocator.Current.GetInstance<IMapeamento<DespesaDTO, DespesaModel>>();
            var tabela = ObterTabela(eModalidadeTreinamento.Presencial);
            // Participations are grouped by class, so each class becomes one row. Course, class,
            // dates and workload are read from the group's first participation.
            foreach (var turma in _repositorioCursoPresencial.ObterParticipacoes(filtros.Ano).GroupBy(p => p.IdTurma))
            {
                var dados = turma.First();
                var despesas = _servicoDespesa.ListarPorTurma(turma.Key);
                var custo = _servicoDespesaTurma.ObtenhaCustoPorTurmaEMoedaUtilizada(turma.Key);
                // Gives text like "Travel: 1,200.00; Room: 300.00", with two decimals in the
                // current culture. A class with no expenses gets an empty string.
                var descricaoDespesas = string.Join("; ", despesas.Select(d => $"{mapeamentoDespesa.Mapear(d.Despesa, _idiomaCorrente.Id).Descricao}: {d.Valor:N2}"));

                // The ten values must follow the order and types of the in-person columns in
                // ObterTabela. Only participations with a user count as enrolled, and the last
                // value is the sum of all the class's expenses.
                tabela.Rows.Add(dados.Curso, dados.Turma, dados.DataInicio?.ToString("dd/MM/yyyy"), dados.DataFim?.ToString("dd/MM/yyyy"),
                    turma.Count(p => p.IdUsuario.HasValue), dados.CargaHoraria ?? 0, descricaoDespesas, custo.SiglaMoedaOficia,
                    custo.Valor, despesas.Sum(d => d.Valor));
            }

            CarregarTabela(worksheet, celulaListagem, tabela);
        }

        /// <summary>
        /// One row per online course with learners enrolled in the year: course, enrolled,
        /// completed, workload, currency, cost per participant and total.
        /// </summary>
        private void PreencherRelatorioInvestimentoTreinamentoOnline(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros, string celulaListagem, int idUsuarioLogado)
        {
            var tabela = ObterTabela(eModalidadeTreinamento.Online);
            // Participations without a user are dropped before grouping by course, so a course
            // appears only when it has at least one enrolled learner.
            foreach (var curso in _repositorioCursoOnline.ObterParticipacoes(filtros.Ano).Where(p => p.IdUsuario.HasValue).GroupBy(p => p.IdCurso))
            {
                var dados = curso.First();
                // A missing cost counts as 0, and the total is the cost times the number of
                // learners: a cost of 150 with 4 learners gives 600.
                var custo = dados.Custo ?? 0;
                // A learner counts as completed only when Status equals
                // CursoUsuarioStatus.Concluido.
                tabela.Rows.Add(dados.Curso, curso.Count(), curso.Count(p => p.Status == (int)CursoUsuarioStatus.Concluido),
                    dados.CargaHoraria ?? 0, dados.SiglaMoeda, custo, custo * curso.Count());
            }

            CarregarTabela(worksheet, celulaListagem, tabela);
        }

        private static DataTable ObterTabela(eModalidadeTreinamento modalidade)
        {
            var tabela = new DataTable();
            // Column types are set by position: 10 columns for in-person and 7 for online. The int
            // and decimal columns keep numeric values as numbers when they are written to the
            // sheet.
            var colunas = modalidade == eModalidadeTreinamento.Presencial
                ? new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(int), typeof(decimal), typeof(string), typeof(string), typeof(decimal), typeof(decimal) }
                : new[] { typeof(string), typeof(int), typeof(int), typeof(decimal), typeof(string), typeof(decimal), typeof(decimal) };
            for (var coluna = 0; coluna < colunas.Length; coluna++)
            {
                // The column names only need to be unique, because the header is never written to
                // the sheet.
                tabela.Columns.Add($"Coluna_{coluna}", colunas[coluna]);
            }

            return tabela;
        }

        private static void CarregarTabela(ExcelWorksheet worksheet, string celulaListagem, DataTable tabela)
        {
            // When the table is empty, nothing is written and the template area under the start
            // cell stays as it is.
            if (tabela.Rows.Count > 0)
            {
                // Passing false writes no header row, so the first data row lands exactly on the
                // start cell.
                worksheet.Cells[celulaListagem].LoadFromDataTable(tabela, false);
            }
        }
    }
}
