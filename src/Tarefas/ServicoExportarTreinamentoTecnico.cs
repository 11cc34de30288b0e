/*
 * Builds an Excel report of extracurricular training records from a template workbook and returns
 * it as bytes. Exportar resolves the language, fetches the client logo and the report rows, then
 * works inside the ExcelReport callback. There it inserts one column per department level starting
 * at column 26, writes the issue date and logo, and loads every record from A5 through a
 * DataTable. The current language lives in a field that Exportar sets first and that ObterResource
 * and PreencherListagem read later, so those helpers depend on that order. Column insertion must
 * run before the listing, because the listing sizes its table from the sheet's used width.
 */
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoExtraCurricular;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Utilitarios;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using static br.ixvanor.produto.core.dominio.Core.Infra.Configuracoes;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarTreinamentoTecnico : IExportarTreinamentoTecnico
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioRelatorioCursoExtraCurricular _repositorioRelatorioCursoExtraCurricular;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;
        /// <summary>
        /// Exportar overwrites this on every call. ObterResource and the órgão cache in
        /// PreencherListagem read it, so they use the language from the latest export on this
        /// instance.
        /// </summary>
        private IIdioma _idiomaCorrente;

        public ServicoExportarTreinamentoTecnico(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IRepositorioRelatorioCursoExtraCurricular repositorioRelatorioCursoExtraCurricular,
            IRepositorioUsuario repositorioUsuario, IRepositorioIdioma repositorioIdioma,
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioRelatorioCursoExtraCurricular = repositorioRelatorioCursoExtraCurricular;
            _repositorioUsuario = repositorioUsuario;
            _repositorioIdioma = repositorioIdioma;
            // Starts as the first language ObterTodos returns. The fallback after ?? applies only
            // when that element is null, and Exportar replaces the value before any use shown
            // here.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        /// <summary>
        /// Returns the finished workbook bytes from ExcelReport.GenerateReport. It also writes the
        /// resolved language id into filtros, so the caller's filter object is changed.
        /// </summary>
        public byte[] Exportar(FiltroRelatorioCursoExtraDTO filtros, int idIdioma)
        {
            // An unknown idIdioma falls back to the first stored language instead of stopping the
            // export.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();
            // A user without Posicao gives a null theme name, which is passed to the logo service
            // unchanged.
            var nomeTemaCliente = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTemaCliente, eTipoProjetoLogoCliente.Relatorio);
            // Set before ObterRelatorio so the repository receives the language actually used,
            // including a fallback one.
            filtros.IdIdioma = _idiomaCorrente.Id;
            var dashConsolidado = _repositorioRelatorioCursoExtraCurricular.ObterRelatorio(filtros);

            // Every sheet change happens inside this callback, on the workbook opened from the
            // template path.
            return ExcelReport.GenerateReport(Path.GetFullPath(TemplateCursoExtraCuricular), (workbook) =>
            {
                var ws = workbook.Worksheets[1];
                var treinamentos = dashConsolidado.ToList();

                // Each listing row begins with 25 fixed values, Tipo through CentroCusto, so
                // department values land in column 26 onward. The inserted header columns must
                // start there to line up with them.
                const int inicioColunaDepartamento = 26;
                if (treinamentos.Any(x => x.DepartamentoNiveis.Any()))
                {
                    // The column count comes from the first record that has levels, and
                    // PreencherListagem takes its width from the same record, so both agree.
                    // Example: if that record has 3 levels, columns 26 to 28 are inserted.
                    var colunasDepartamento = treinamentos.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis;
                    AdicionarColunasDepartamentoNivel(ws, colunasDepartamento, inicioColunaDepartamento);
                }

                // The header is written after the insertion, so the N1 address refers to the sheet
                // as it stands once the new columns are in place.
                PreencherCabecalho(ws, logoCliente);
                PreencherListagem(ws, treinamentos);
            });
        }

        /// <summary>
        /// Inserts the department-level columns and styles rows 3 and 4 above them as a header
        /// block, with row 4 in purple fill and white text. Only the length of departamentoNiveis
        /// is used; the labels are generated, not read from the array.
        /// </summary>
        private static void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, string[] departamentoNiveis, int colunaInicial)
        {
            var totalDepartamentoNivel = departamentoNiveis.Count();
            var colunaFinal = colunaInicial + totalDepartamentoNivel - 1;
            // Template columns at and after colunaInicial shift right by the count, so the headers
            // that follow the fixed block move past the new columns.
            worksheet.InsertColumn(colunaInicial, totalDepartamentoNivel);
            var corTituloHeader = System.Drawing.ColorTranslator.FromHtml("#7030A0");
            worksheet.Cells[3, colunaInicial, 4, colunaFinal].Style.Font.Bold = true;
            worksheet.Cells[3, colunaInicial, 4, colunaFinal].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, colunaInicial, 4, colunaFinal].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, colunaInicial, 4, colunaFinal].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;

            worksheet.Cells[3, colunaInicial, 3, colunaFinal].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
            worksheet.Cells[3, colunaInicial, 3, colunaFinal].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);
            worksheet.Cells[3, colunaInicial, 3, colunaFinal].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
            worksheet.Cells[3, colunaInicial, 3, colunaFinal].Style.Border.Top.Color.SetColor(System.Drawing.Color.Black);

            worksheet.Cells[3, colunaInicial, 4, colunaFinal].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
            worksheet.Cells[3, colunaInicial, 4, colunaFinal].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);


            worksheet.Cells[4, colunaInicial, 4, colunaFinal].Style.Fill.BackgroundColor.SetColor(corTituloHeader);
            worksheet.Cells[4, colunaInicial, 4, colunaFinal].Style.Font.Color.SetColor(System.Drawing.Color.White);

            // Example: with 3 levels, row 4 gets Diretoria, Departamento_1 and Departamento_2 in
            // columns 26, 27 and 28.
            int ordem = 0;
            for (int j = colunaInicial; j < colunaInicial + totalDepartamentoNivel; j++)
            {
                worksheet.Cells[3, j].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin, System.Drawing.Color.Black);
                worksheet.Cells[4, j].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin, System.Drawing.Color.Black);
                worksheet.SetValue(4, j, ordem == 0 ? "Diretoria" : $"Departamento_{ordem}");
                ordem++;
            }
        }

        /// <summary>
        /// Writes the localized issue stamp into the DataRelatorio cell and places the client logo
        /// on the sheet.
        /// </summary>
        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            // Uses the server's local time from DateTime.Now, written day first with hours and
            // minutes.
            worksheet.SetValue(ExportarTreinamentoTecnicoConstantes.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToString("dd/MM/yyyy HH:mm")}");
            
            var logoRedimensionado = ImageExtensions.Redimensionar(logoCliente, 255, 88);
            var excelDrawing = worksheet.Drawings.AddPicture("logoCliente", logoRedimensionado);
            excelDrawing.SetPosition(44 - logoRedimensionado.Height / 2, 1);
        }

        private void PreencherListagem(ExcelWorksheet worksheet, List<IRelatorioCursoExtraCurricular> cursoExtraCurriculares)
        {
            // Read after the department columns are inserted, so the width includes them, and the
            // DataTable gets one column per used sheet column.
            var ultimaColuna = worksheet.Dimension.End.Column;
            var algumTreinamentoTemDepartamento = cursoExtraCurriculares.Any(x => x.DepartamentoNiveis.Any());
            var maximoDepartamentoNivel = algumTreinamentoTemDepartamento
                ? cursoExtraCurriculares.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count()
                : 0;

            // Only index 6 is typed decimal. It matches the seventh row value, the hours from
            // ObtenhaCargaHorariaDecimal; every other column is typed as string.
            var table = new DataTable();
            for (int j = 0; j < ultimaColuna; j++)
            {
                var coluna = new DataColumn($"Coluna_{j}");
                if (j == 6) // Garantir que só a coluna Carga horária é numérica
                    coluna.DataType = typeof(decimal);
                else
                    coluna.DataType = typeof(string);
                table.Columns.Add(coluna);
            }

            // Null user ids become 0, the same key used for the lookups below. Duplicates are
            // removed, so each user appears once in the cache input.
            var idsUsuarios = cursoExtraCurriculares
                .Select(item => item.IdUsuario ?? 0).Distinct().ToList();

            // Built with the current language id, so órgão names follow the language resolved in
            // Exportar.
            var dicionarioOrgaoPorUsuario = new CacheOrgaoResponsavel(_idiomaCorrente.Id, idsUsuarios);
            foreach (var relatorioCursoTreinamento in cursoExtraCurriculares)
            {
                var novaLinha = new List<object>();
                // These 25 values fill columns A to Y. Their order must stay in step with the
                // template headers and with the decimal column at index 6.
                novaLinha.AddRange(new object[]
                {
                            relatorioCursoTreinamento.Tipo,
                            relatorioCursoTreinamento.Titulo,
                            relatorioCursoTreinamento.Fornecedor,
                            relatorioCursoTreinamento.categoria,
                            relatorioCursoTreinamento.Segmentacao,
                            ObterHorario(relatorioCursoTreinamento.CargaHoraria),
                            UtilitarioGeral.ObtenhaCargaHorariaDecimal(relatorioCursoTreinamento.CargaHoraria.ToString("F2").Replace(".", ",")),
                            relatorioCursoTreinamento.Instrutor,
                            relatorioCursoTreinamento.CadastradoPor,
                            relatorioCursoTreinamento.CadastradoEm,
                            relatorioCursoTreinamento.TipoCursoExtracurricular,
                            $"{(relatorioCursoTreinamento.SiglaMoedaOficial ?? "")} {relatorioCursoTreinamento.CustoCursoExtra?.ToString("N2")}",
                            relatorioCursoTreinamento.Nivel,
                            relatorioCursoTreinamento.DataInicio.HasValue ? DateTimeExtensions.ToShortDateString(relatorioCursoTreinamento.DataInicio) : "N/A",
                            DateTimeExtensions.ToShortDateString(relatorioCursoTreinamento.RealizadoEm),
                            relatorioCursoTreinamento.DataReteste.HasValue ? DateTimeExtensions.ToShortDateString(relatorioCursoTreinamento.DataReteste) : "N/A",
                            relatorioCursoTreinamento.Nota,
                            relatorioCursoTreinamento.DocumentoTipo,
                            relatorioCursoTreinamento.Documento,
                            relatorioCursoTreinamento.NomeCompleto,
                            relatorioCursoTreinamento.NomeCivil,
                            relatorioCursoTreinamento.Perfil,
                            relatorioCursoTreinamento.Matricula,
                            relatorioCursoTreinamento.Empresa,
                            relatorioCursoTreinamento.CentroCusto,
                });

                // Pads every row to the same department width. A record with fewer levels, or
                // none, gets empty strings, and a level holding the text "null" is blanked.
                // Example: width 3 and levels [X, "null"] give X, "", "".
                for (int j = 0; j < maximoDepartamentoNivel; j++)
                {
                    if (!relatorioCursoTreinamento.DepartamentoNiveis.Any() || relatorioCursoTreinamento.DepartamentoNiveis.Count() <= j)
                        novaLinha.Add("");
                    else if (relatorioCursoTreinamento.DepartamentoNiveis[j] == "null")
                        novaLinha.Add("");
                    else
                        novaLinha.Add(relatorioCursoTreinamento.DepartamentoNiveis[j]);
                }

                // These 8 values follow the department block. With no department columns, they
                // come right after CentroCusto.
                novaLinha.AddRange(new object[]
                                {
                                     relatorioCursoTreinamento.Cargo,
                                     relatorioCursoTreinamento.NiveDeCargo,
                                     relatorioCursoTreinamento.Unidade,
                                     relatorioCursoTreinamento.Pais,
                                     relatorioCursoTreinamento.Status,
                                     dicionarioOrgaoPorUsuario.ObtenhaOrgaoResponsavel(relatorioCursoTreinamento.IdUsuario ?? 0),
                                     relatorioCursoTreinamento.Estrelas,
                                     relatorioCursoTreinamento.Comentario
                                });

                // The array may be shorter than the table's column count, which leaves trailing
                // cells empty. It must not be longer.
                table.Rows.Add(novaLinha.ToArray());
            }

            // With no records, one row of empty values is added so the load below still writes a
            // blank line at A5.
            if (!cursoExtraCurriculares.Any())
            {
                table.Rows.Add(new object[] {  });
            }

            // Loaded without a header row, so data starts exactly at A5, beneath the template's
            // header rows.
            worksheet.Cells[ExportarTreinamentoTecnicoConstantes.Listagem].LoadFromDataTable(table, false);
        }

        /// <summary>
        /// Converts decimal hours to h:mm text. Example: 1.5 gives 1:30. For 2.999, the minutes
        /// come to 59.94, round to 60 and carry over, giving 3:00.
        /// </summary>
        public string ObterHorario(decimal horarioDecimal)
        {
            var horas = (int)horarioDecimal;
            horarioDecimal = horarioDecimal - horas;
            var minutos = Convert.ToInt32(Math.Round(horarioDecimal * 60, 0));
            if (minutos == 60) { horas++; minutos = 0; }

            return $"{horas}:{minutos.ToString().PadLeft(2, '0')}";
        }

        /// <summary>
        /// Looks up the resource by the current language's Sigla, so the text depends on the
        /// language last set by Exportar.
        /// </summary>
        private string ObterResource(string resourceName)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        internal class ServicoAcompAvaliacaoEficaciaExcelConstantes
        {
            public const string Titulo = "A1";
            public const string DataRelatorio = "A3";
            public const string FiltroPlanoTreinamento = "A4";
        }

        /// <summary>
        /// PreencherCabecalho writes to DataRelatorio and PreencherListagem loads at Listagem.
        /// InicioColunaDepartamento has the same value as the local constant in Exportar, and both
        /// must match the 25 fixed values before the department levels in each row.
        /// </summary>
        class ExportarTreinamentoTecnicoConstantes
        {
            public const string DataRelatorio = "N1";
            public const string Titulo = "D1";
            public const string Listagem = "A5";
            public const int InicioColunaDepartamento = 26;
        }
    }
}
