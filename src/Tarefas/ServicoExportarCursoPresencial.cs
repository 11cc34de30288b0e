using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.lms.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Avaliacoes;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.survey.persistencia.Mapeamento;
using EPPlus.Extensions;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Style.XmlAccess;
using TipoRelatorioOperacional = br.ixvanor.produto.core.dominio.Core.Enumeradores.TipoRelatorioOperacional;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : Interfaces.IExportarCursoPresencial
    {
        #region Construtor

        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly IRepositorioRelatorioCursoPresencialCursos _repositorioRelatorioCursoPresencialCursos;
        private readonly IRepositorioRelatorioCursoPresencialUsuarios _repositorioRelatorioCursoPresencialUsuarios;
        private readonly IRepositorioMatriculaCursoPresencial _repositorioMatriculaCursoPresencial;
        private readonly IServicoUsuariosQueOUsuarioPodeVerLms _servicoUsuariosQueOUsuarioPodeVerLms;

        public ServicoExportarCursoPresencial(IRepositorioGlobalizationResources repositorioGlobalizationResources, 
            IRepositorioUsuario repositorioUsuario, 
            IRepositorioIdioma repositorioIdioma, 
            IRepositorioPublicoAlvo repositorioPublicoAlvo, 
            IRepositorioRelatorioCursoPresencialCursos repositorioRelatorioCursoPresencialCursos, 
            IRepositorioRelatorioCursoPresencialUsuarios repositorioRelatorioCursoPresencialUsuarios,
            IRepositorioMatriculaCursoPresencial repositorioMatriculaCursoPresencial, 
            IServicoUsuariosQueOUsuarioPodeVerLms servicoUsuariosQueOUsuarioPodeVerLms)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioUsuario = repositorioUsuario;
            _repositorioIdioma = repositorioIdioma;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _repositorioRelatorioCursoPresencialCursos = repositorioRelatorioCursoPresencialCursos;
            _repositorioRelatorioCursoPresencialUsuarios = repositorioRelatorioCursoPresencialUsuarios;
            _repositorioMatriculaCursoPresencial = repositorioMatriculaCursoPresencial;
            _servicoUsuariosQueOUsuarioPodeVerLms = servicoUsuariosQueOUsuarioPodeVerLms;

            // This is a default language taken when the service is built. Exportar replaces it per
            // call, so ObterResource always uses the language of the request being exported.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
        }

        #endregion

        #region Propriedades

        private IIdioma _idiomaCorrente;
        private readonly int[] HeaderRange = { 3, 4 };

        #endregion

        #region Métodos Públicos

        public byte[] Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma)
        {
            // An unknown idIdioma falls back to the first registered language instead of failing.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            var usuarioLogado = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado);
            var nomeTema = usuarioLogado.Posicao?.Empresa?.NomeTema;
            var clienteTema = string.IsNullOrEmpty(nomeTema)
              ? Configuracoes.Cliente
              : $"{Configuracoes.Cliente}/{nomeTema}";

            // The logo path is resolved two folders above the working directory. When the user's
            // company has a theme name, it is appended to the client folder to pick a themed logo.
            var logoCliente = Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), "..\\..\\", string.Format(Configuracoes.LogoCliente, clienteTema)));

            if (filtros.DataRealiazacaoAte.HasValue)
            {
                // The filter date arrives at midnight; pushing it to 23:59:59 makes the end date
                // include every record of that day, e.g. 2020-03-10 00:00 becomes 2020-03-10
                // 23:59:59. This mutates the caller's filter object, so calling Exportar twice
                // with the same DTO adds the time again.
                filtros.DataRealiazacaoAte = filtros.DataRealiazacaoAte.Value.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            switch (visao)
            {
                case "Treinamentos":
                    return ObtenhaRelatorioVisaoTreinamentos(filtros, logoCliente);

                case "Turmas":
                    return ObtenhaRelatorioVisaoTurmas(filtros, logoCliente);

                case "Participacoes":
                    // The participations view is a single workbook with three sheets: sheet 1
                    // holds in-person participations, sheet 2 online ones, and sheet 3 the
                    // consolidated view.
                    return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateCursoPresencialParticipacoes), workbook =>
                    {
                        var worksheet = workbook.Worksheets[1];

                        var participacoes = ObterAbaParticipacaoPresencial(filtros);

                        // Department-level columns are inserted before the header is translated
                        // and filled, so the inserted header cells in rows 3 and 4 are also run
                        // through the header translation. The first participation that has levels
                        // decides how many columns are added and what they are labelled.
                        if (participacoes.Any(x => x.DepartamentoNiveis.Any()))
                            AdicionarColunasDepartamentoNivel(worksheet, participacoes.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 19);

                        PreencherCabecalho(worksheet, logoCliente);
                        PreencherAbaParticipacaoPresencial(worksheet, participacoes);

                        PreencheAbaParticipacaoOnline(filtros, logoCliente, workbook);
                        PreencheAbaConsolidado(filtros, logoCliente, workbook);
                    });

                default:
                    // Any view name other than the three handled above is rejected.
                    throw new ArgumentOutOfRangeException(nameof(visao));
            }
        }

        public void PreencheAbaConsolidado(FiltrosRelatorioCursosDTO filtros, string logoCliente, ExcelWorkbook workbook)
        {
            var worksheet = workbook.Worksheets[3];
            var consolidado = ObterAbaParticipacaoConsolidada(filtros);

            if (consolidado.Any(x => x.DepartamentoNiveis.Any()))
                AdicionarColunasDepartamentoNivel(worksheet, consolidado.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 15);

            PreencherCabecalho(worksheet, logoCliente);
            PreencherAbaParticipacaoConsolidada(worksheet, consolidado);
        }

        public void PreencheAbaParticipacaoOnline(FiltrosRelatorioCursosDTO filtros, string logoCliente, ExcelWorkbook workbook)
        {
            var worksheet = workbook.Worksheets[2];
            var participacoesOnline = ObterAbaParticipacaoOnline(filtros);

            if (participacoesOnline.Any(x => x.DepartamentoNiveis.Any()))
                AdicionarColunasDepartamentoNivel(worksheet, participacoesOnline.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 15);

            PreencherCabecalho(worksheet, logoCliente);
            PreencherAbaParticipacaoOnline(worksheet, participacoesOnline);
        }

        public byte[] ObtenhaRelatorioVisaoTreinamentos(FiltrosRelatorioCursosDTO filtros, string logoCliente)
        {

            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateCursoPresencialTreinamentos), workbook =>
            {
                var worksheet = workbook.Worksheets[1];

                var treinamentos = ObterAbaTreinamentos(filtros);

                PreencherCabecalho(worksheet, logoCliente);
                PreencherAbaTreinamentos(worksheet, treinamentos);

            });

        }

        public byte[] ObtenhaRelatorioVisaoTurmas(FiltrosRelatorioCursosDTO filtros, string logoCliente)
        {
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateCursoPresencialTurmas), workbook =>
            {
                var worksheet = workbook.Worksheets[1];

                var turmas = ObterAbaTurmas(filtros);

                PreencherCabecalho(worksheet, logoCliente);
                PreencherAbaTurmas(worksheet, turmas);
            });
        }

        #endregion

        #region Métodos Privados

        private void PreencherCabecalho(ExcelWorksheet worksheet, string logoCliente)
        {

            worksheet.SetValue("B1", ObterResource("relatorioTreinamentosPresencialRealizados"));
            worksheet.SetValue("K1", $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            var resizedImage = ((Image)Image.FromFile(logoCliente)).Redimensionar(255, 88);
            var headlineLogo = worksheet.Drawings.AddPicture("logoCliente", resizedImage);
            // The picture is placed so its vertical centre sits 44 pixels from the top. With the
            // resize to a height of 88, a logo that ends up exactly 88 high starts at offset 0.
            headlineLogo.SetPosition(44 - resizedImage.Height / 2, 1);

            // Rows 3 and 4 hold the template's column titles. Each non-empty title is treated as a
            // resource key after camel-casing, and the cell is replaced by the text for the
            // current language.
            HeaderRange.Each(row =>
            {
                // Dimension is read after any column insertion, so the loop also covers the added
                // department columns.
                Enumerable.Range(1, worksheet.Dimension.End.Column).Each(column =>
                {
                    var value = worksheet.Cells[row, column].GetValue<string>();
                    if (value.IsNotNullOrEmpty())
                    {
                        try
                        {
                            string strKey = value.ToCamelCase().Resourcefy();
                            string strValue = ObterResource(strKey);

                            worksheet.SetValue(row, column, strValue);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                });
            });
        }

        private void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, string[] departamentoNiveis, int startColumn)
        {
            var count = departamentoNiveis.Count();

            // The new columns shift every existing column from startColumn onward to the right.
            // The later fill methods have to use positions that already account for this shift.
            worksheet.InsertColumn(startColumn, count);

            var color = ColorTranslator.FromHtml("#E26B0A");

            var headerEndColumn = startColumn + count - 1;
            var sectionCell = worksheet.Cells[3, startColumn, 4, headerEndColumn];
            sectionCell.Style.Font.Bold = true;
            sectionCell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            sectionCell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            sectionCell.Style.Fill.PatternType = ExcelFillStyle.Solid;
            sectionCell.Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
            sectionCell.Style.Fill.BackgroundColor.SetColor(color);
            sectionCell.Style.Font.Color.SetColor(Color.White);

            // Rows 2 and 4 get medium borders and rows 3 and 4 get a filled, bold header, so the
            // inserted block matches the styling of the template's own header band.
            var borderTop = worksheet.Cells[2, startColumn, 2, headerEndColumn].Style.Border.Top;
            borderTop.Style = ExcelBorderStyle.Medium;
            borderTop.Color.SetColor(Color.Black);

            var borderBottom = worksheet.Cells[2, startColumn, 2, headerEndColumn].Style.Border.Bottom;
            borderBottom.Style = ExcelBorderStyle.Medium;
            borderBottom.Color.SetColor(Color.Black);

            var borderBottom2 = worksheet.Cells[4, startColumn, 4, headerEndColumn].Style.Border.Bottom;
            borderBottom2.Style = ExcelBorderStyle.Medium;
            borderBottom2.Color.SetColor(Color.Black);

            var colIniciaDep = startColumn;
            var depnvl = 0;
            // Each inserted column is labelled with resource dep_nivel_0, dep_nivel_1, and so on,
            // numbered by position only. With count 3, columns 19 to 21 get levels 0 to 2.
            while (colIniciaDep < startColumn + count)
            {
                worksheet.Cells[3, colIniciaDep].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                worksheet.Cells[4, colIniciaDep].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                worksheet.SetValue(4, colIniciaDep, ObterResource("dep_nivel_" + depnvl));
                colIniciaDep++;
                depnvl++;
            }
        }

        #endregion

        private string ObterResource(string resourceName)
        {
            // The lookup uses the Sigla of the current language. Its result is dereferenced
            // directly, so a resource key with no entry for that culture throws an exception here.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }
    }
}
