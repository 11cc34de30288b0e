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
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using OfficeOpenXml;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;
using br.ixvanor.produto.lms.dominio.DTO;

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
            // Only a starting value, since Exportar replaces it before any text is read. First()
            // throws on an empty language list, which makes the ?? branch reachable only when the
            // first entry itself is null.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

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
        readonly int[] HeaderRange = new[] { 3, 4, 5 };

        #region IExportarInvestimento

        public Byte[] Exportar(FiltrosRelatorioHorasParticipacoesDTO filtros, int idUsuarioLogado, int idIdioma)
        {
            // The language passed in wins; an unknown id falls back to the first language in the
            // repository, so every later ObterResource call uses this culture.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            // Users without a position give a null theme, which is passed on to the logo lookup as
            // it is.
            var empresaTema = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(empresaTema, eTipoProjetoLogoCliente.Lms);

            // The workbook comes from the configured template; sheet names, cell addresses and
            // header rows below must match it.
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateRelatorioInvestimentoTreinamentos),
                workbook =>
                {
                    var presencialWorksheet = workbook.Worksheets[ExportarInvestimentoConstantes.AbaPresencial];
                    PreencherCabecalhoRelatorioInvestimentoTreinamentos(presencialWorksheet, logoCliente, filtros.Ano, ObterResource("presenciais"));
                    // Classroom rows start at A5 and online rows at A7, following the template
                    // layout of each sheet.
                    PreencherRelatorioInvestimentoTreinamentoPresenciais(presencialWorksheet, filtros, ExportarInvestimentoConstantes.ListagemPresencial, idUsuarioLogado);

                    var onlineWorksheet = workbook.Worksheets[ExportarInvestimentoConstantes.AbaOnline];
                    PreencherCabecalhoRelatorioInvestimentoTreinamentos(onlineWorksheet, logoCliente, filtros.Ano, ObterResource("Online"));
                    PreencherRelatorioInvestimentoTreinamentoOnline(onlineWorksheet, filtros, ExportarInvestimentoConstantes.ListagemOnline, idUsuarioLogado);
                });

        }

        private void PreencherRelatorioInvestimentoTreinamentoPresenciais(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros, string celulaListagem, int idUsuarioLogado)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }

        private void PreencherRelatorioInvestimentoTreinamentoOnline(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros, string celulaListagem, int idUsuarioLogado)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }

        private void PreencherCabecalhoRelatorioInvestimentoTreinamentos(ExcelWorksheet worksheet, Image logoCliente, int ano, string tipo)
        {

            // The year is appended only when a year was chosen, e.g. "... Presenciais/2023"; zero
            // means no year filter and leaves the title without it.
            var titulo = $"{ObterResource("investimentoEmTreinamentos")} {tipo}";

            if (ano != 0)
            {
                titulo = $"{titulo}/{ano}";
            }

            worksheet.SetValue(ExportarInvestimentoConstantes.Titulo, titulo);
            // The sheet is picked from the translated title, so the online date goes to G1 only
            // when the translated title contains "Online"; any other wording puts it in H1, the
            // classroom position.
            if (titulo.Contains("Online"))
            {
                worksheet.SetValue(ExportarInvestimentoConstantes.DataRelatorioOnline, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            }
            else
            {
                worksheet.SetValue(ExportarInvestimentoConstantes.DataRelatorioPresencial, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            }

            // The logo is scaled to 113 by 39 pixels before the centring below is worked out from
            // its height.
            var logoClienteRedimencionado = logoCliente.Redimensionar(113, 39);

            var picture = worksheet.Drawings.AddPicture("logoCliente", logoClienteRedimencionado);
            // Centres the logo vertically on pixel 19 of the first rows: a 39 pixel tall logo
            // starts at 19 - 19 = 0. The column offset of 1 keeps it in column A.
            picture.SetPosition(19 - logoClienteRedimencionado.Height / 2, 1);

            // Rows 3 to 5 of the template hold the header labels; each non-empty cell is replaced
            // by its translation, looked up by the label turned into a resource key.
            HeaderRange.Each(row =>
            {

                // Scans up to the last used column of the sheet, so headers beyond the template's
                // current extent are not translated.
                Enumerable.Range(1, worksheet.Dimension.End.Column)
                        .Each(column =>
                        {
                            var cellText = ((ExcelRange)worksheet.Cells[row, column]).GetValue<string>();
                            if (cellText.IsNotNullOrEmpty())
                            {
                                try
                                {
                                    var traducaoCelula = cellText.ToCamelCase().Resourcefy();
                                    var valorTraducaoCelula = ObterResource(traducaoCelula);

                                    worksheet.SetValue(row, column, valorTraducaoCelula);
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e);
                                }
                            }
                        });
            });
        }
        private DateTime ObtenhaDataCompletaDaAgenda(string[] dataHora, DateTime data)
        {
            // Expects hour and minute as the first two parts; int.Parse throws on non-numeric
            // text, and seconds are always zero.
            var hora = int.Parse(dataHora[0]);
            var minuto = int.Parse(dataHora[1]);

            return new DateTime(data.Year, data.Month, data.Day, hora, minuto, 0);
        }

        private string ObterResource(string resourceName)
        {
            // Throws if no resource exists for this name and culture, which the header loop
            // catches.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        #endregion
    }
}
