/*
 * Turns the in-person course data into Excel workbooks, one of three views per call. Exportar sets
 * the language and a new export id on the instance, loads the client logo, then
 * RetornarRelatorioCurso copies the view's template into the working folder and opens the copy.
 * PreencherCabecalhoNovo writes the date and logo on each sheet, and the PreencherDados methods
 * have the CSV exporter write files into the same folder. ConverteCSVParaDataTable reads each
 * file, and its rows go to A5 of one sheet. Every helper rebuilds the folder path from
 * _idDaExportacao, so Exportar must run first and each new call replaces the values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using static br.ixvanor.produto.core.enumerador.Enumeradores;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Table;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    /// <summary>
    /// Builds the in-person course reports as Excel workbooks. Each view copies its template into a
    /// per-export working folder, fills the header, loads CSV files from that folder and returns the
    /// workbook bytes. The folder is removed again when the export ends.
    /// </summary>
    public class ServicoExportarRelCursoPresencial : IExportarCursoPresencial
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;

        private IIdioma _idiomaCorrente;
        private string _idDaExportacao;

        private const string DATA_RELATORIO = "K1";
        private const int MAX_WIDTH = 255;
        private const int MAX_HEIGHT = 88;
        private const int pixelTop = 0;
        private const int pixelLeft = 1;

        private readonly ServicoExportarCursoPresencial _servicoAntigo;
        private readonly IServicoUsuariosQueOUsuarioPodeVerLms _servicoUsuariosQueOUsuarioPodeVerLms;
        private IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProduto;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarRelCursoPresencial(IRepositorioGlobalizationResources repositorioGlobalizationResources,
                                                 IServicoIdioma servicoIdioma,
                                                 IRepositorioUsuario repositorioUsuario,
                                                 IRepositorioIdioma repositorioIdioma,
                                                 IRepositorioPublicoAlvo repositorioPublicoAlvo,
                                                 IRepositorioRelatorioCursoPresencialCursos repositorioRelatorioCursoPresencialCursos,
                                                 IRepositorioRelatorioCursoPresencialUsuarios repositorioRelatorioCursoPresencialUsuarios,
                                                 IRepositorioMatriculaCursoPresencial repositorioMatriculaCursoPresencial,
                                                 IServicoUsuariosQueOUsuarioPodeVerLms servicoUsuariosQueOUsuarioPodeVerLms,
                                                 IRepositorioConfiguracoesProdutos repositorioConfiguracoesProduto,
                                                 IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;

            // Starting language: the default one, else the current one. Exportar replaces it on
            // every call, so this value is only seen before the first export.
            _idiomaCorrente = _servicoIdioma.ObterIdiomaPadrao() ?? _servicoIdioma.ObterIdiomaCorrente();

            _servicoAntigo = new ServicoExportarCursoPresencial(repositorioGlobalizationResources, repositorioUsuario, repositorioIdioma,
                                                                repositorioPublicoAlvo, repositorioRelatorioCursoPresencialCursos,
                                                                repositorioRelatorioCursoPresencialUsuarios, repositorioMatriculaCursoPresencial,
                                                                servicoUsuariosQueOUsuarioPodeVerLms);
            _servicoUsuariosQueOUsuarioPodeVerLms = servicoUsuariosQueOUsuarioPodeVerLms;
            _repositorioConfiguracoesProduto = repositorioConfiguracoesProduto;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma)
        {
            filtros.IdIdioma = idIdioma;
            // Format "N" gives 32 hex digits with no hyphens. It goes into the working folder
            // name, which each helper below builds from this field.
            _idDaExportacao = Guid.NewGuid().ToString("N");

            // Falls back to the default language when idIdioma matches none. ObterResource and the
            // CSV exporter both read this field.
            _idiomaCorrente = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();
            var usuarioLogado = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado);
            // With no Posicao or no Empresa the theme name is null, and it is passed to the logo
            // service that way.
            var nomeTema = usuarioLogado.Posicao?.Empresa?.NomeTema;
            Image logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.Ead);
            return RetornarRelatorioCurso(filtros, logoCliente, visao);
        }
        /// <summary>
        /// visao must match one of the three case labels exactly. Any other value throws
        /// ArgumentOutOfRangeException. Either way, the finally block deletes the Layout_&lt;user
        /// id&gt;_&lt;export id&gt; folder, so nothing produced there survives the call.
        /// </summary>
        private byte[] RetornarRelatorioCurso(FiltrosRelatorioCursosDTO filtros, Image logoCliente, string visao)
        {
            try
            {
                // The match is ordinal and case-sensitive, so "turmas" falls to default and
                // throws.
                switch (visao)
                {
                    case "Treinamentos":
                        {
                            // GetFullPath resolves a relative template setting against the
                            // process's current directory.
                            var templateTreinamentos = Path.GetFullPath(Configuracoes.TemplateCursoPresencialTreinamentos);

                            using (var package = new ExcelPackage(ObtenhaFileInfoTemplate(filtros.IdUsuarioLogado, "Treinamentos_{0}.xlsx", templateTreinamentos)))
                            {
                                ExcelWorkbook workbook = package.Workbook;
                                // The template must hold a sheet with exactly this name. Otherwise
                                // worksheet is null and the header step fails on it.
                                var worksheet = workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("Treinamentos"));
                                PreencherCabecalhoNovo(worksheet, logoCliente);
                                PreencherDadosRelatorioTreinamentos(workbook, worksheet, filtros);

                                return package.GetAsByteArray();
                            }
                        }
                    case "Turmas":
                        {
                            var templateTurmas = Path.GetFullPath(Configuracoes.TemplateCursoPresencialTurmas);

                            using (var package = new ExcelPackage(ObtenhaFileInfoTemplate(filtros.IdUsuarioLogado, "Turmas_{0}.xlsx", templateTurmas)))
                            {
                                ExcelWorkbook workbook = package.Workbook;
                                // Turmas uses the sheet "TurmasPresenciais", not "Turmas".
                                var worksheet = workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("TurmasPresenciais"));
                                PreencherCabecalhoNovo(worksheet, logoCliente);
                                PreencherDadosRelatorioTurma(workbook, worksheet, filtros);

                                return package.GetAsByteArray();
                            }
                        }
                    case "Participacoes":
                        {
                            var templateParticipacoes = Path.GetFullPath(Configuracoes.TemplateCursoPresencialParticipacoes);

                            using (var package = new ExcelPackage(ObtenhaFileInfoTemplate(filtros.IdUsuarioLogado, "Participacoes_{0}.xlsx", templateParticipacoes)))
                            {
                                ExcelWorkbook workbook = package.Workbook;
                                // The three participation sheets share one working folder. Their
                                // CSV calls do not empty it, so all their files end up side by
                                // side.
                                var worksheet = workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("ParticipacaoPresencial"));
                                PreencherCabecalhoNovo(worksheet, logoCliente);
                                PreencherDadosRelatorio(workbook, worksheet, filtros);

                                var worksheetConsolidado = workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("ParticipacaoConsolidada"));
                                PreencherCabecalhoNovo(worksheetConsolidado, logoCliente);
                                PreencherDadosRelatorioConsolidado(workbook, worksheetConsolidado, filtros);

                                var worksheetCancelado = workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("ParticipacaoCancelada"));
                                // The cancelled sheet always gets the date and logo. Its rows are
                                // loaded only when IncluirInscricoesCanceladas is set, so
                                // otherwise it keeps just the template content.
                                PreencherCabecalhoNovo(worksheetCancelado, logoCliente);
                                if (filtros.IncluirInscricoesCanceladas)
                                {
                                    PreencherDadosRelatorioParticipacaoCancelada(workbook, worksheetCancelado, filtros);
                                }
                                // The ParticipacaoOnline sheet is removed from the template copy
                                // before the bytes are taken.
                                workbook.Worksheets.Delete("ParticipacaoOnline");

                                return package.GetAsByteArray();
                            }
                        }
                    default:
                        throw new ArgumentOutOfRangeException(nameof(visao));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The folder name holds the user id and this export's own id, so two exports for
                // the same user running at the same time each delete only their own folder.
                var diretorio = $"{Directory.GetCurrentDirectory()}\\Layout_{filtros.IdUsuarioLogado}_{_idDaExportacao}";
                if (Directory.Exists(diretorio))
                {
                    // The recursive delete removes the template copy and every CSV written during
                    // the call.
                    Directory.Delete(diretorio, true);
                }
            }
        }
        /// <summary>
        /// Recreates an empty Layout_&lt;user id&gt;_&lt;export id&gt; folder under the current
        /// directory and copies the template into it. nomeArquivo is a format pattern, but it is
        /// used as the literal file name, {0} included. CopyTo without overwrite is fine here,
        /// because the folder was just emptied.
        /// </summary>
        private FileInfo ObtenhaFileInfoTemplate(int idUsuarioLogado, string nomeArquivo, string template)
        {
            // The same path is rebuilt in the finally block and in each data method. Any change to
            // the name must be made in all of them.
            var diretorioTemp = $"{Directory.GetCurrentDirectory()}\\Layout_{idUsuarioLogado}_{_idDaExportacao}";
            if (Directory.Exists(diretorioTemp))
            {
                Directory.Delete(diretorioTemp, true);
                Directory.CreateDirectory(diretorioTemp);
            }
            else
            {
                Directory.CreateDirectory(diretorioTemp);
            }

            using (var package = new ExcelPackage(new FileInfo(template)))
            {
                var caminhoArquivo = diretorioTemp + @"\" + nomeArquivo;
                // The package is opened on the returned copy, so the template file named in the
                // settings is never written.
                return package.File.CopyTo(caminhoArquivo);
            }
        }

        private void PreencherDadosRelatorio(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
        {
            PreencherDadosRelatorioInterno(workbook, worksheet, filtros, eVisaoRelCursoPresencial.Participacao);
        }
        private void PreencherDadosRelatorioConsolidado(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
        {
            PreencherDadosRelatorioInterno(workbook, worksheet, filtros, eVisaoRelCursoPresencial.Consolidado);
        }
        private void PreencherDadosRelatorioParticipacaoCancelada(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
        {
            PreencherDadosRelatorioInterno(workbook, worksheet, filtros, eVisaoRelCursoPresencial.ParticipacaoCancelada);
        }
        private void PreencherDadosRelatorioInterno(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros, eVisaoRelCursoPresencial visao)
        {
            // This path does not empty the folder first. That lets the three participation views
            // run one after another without removing each other's CSV files.
            var diretorio = $"{Directory.GetCurrentDirectory()}\\Layout_{filtros.IdUsuarioLogado}_{_idDaExportacao}";
            // The exporter is given the folder, the filters, the language and the view. Each path
            // it returns is read as one sheet's data.
            var exportarCsv = new RelatorioCursoPresencial.ServicoExportarCSVRelCursoPresencial(filtros, diretorio, _repositorioGlobalizationResources, _idiomaCorrente, visao, _repositorioConfiguracoesProduto);

            List<string> CSVList;
            string worksheetName;
            if (visao == eVisaoRelCursoPresencial.Consolidado)
            {
                CSVList = exportarCsv.ExporteConsolidado();
                worksheetName = "ParticipacaoConsolidada";
            }
            else if (visao == eVisaoRelCursoPresencial.ParticipacaoCancelada)
            {
                CSVList = exportarCsv.ExporteCancelado();
                worksheetName = "ParticipacaoCancelada";
            }
            else //consulta de participacao
            {
                CSVList = exportarCsv.Exporte();
                worksheetName = "ParticipacaoPresencial";
            }

            // The template's last used column sets both the DataTable width and the right edge of
            // the cleared range.
            var quantidadeColunas = worksheet.Dimension.End.Column;
            var numeroPlanilha = 0;
            foreach (var arquivoCSV in CSVList)
            {
                // The first CSV fills the template sheet itself. Each later CSV gets a copy of the
                // template sheet, named with a suffix: for example, the third file goes to
                // "ParticipacaoPresencial_2". Copies are taken after the first sheet is already
                // filled, so the first file's rows are cleared from each copy.
                if (numeroPlanilha > 0)
                {
                    string worksheetCopyName = $"{worksheetName}_{numeroPlanilha}";
                    worksheet = workbook.Worksheets.Copy(worksheetName, worksheetCopyName);
                    // Clears values from row 5 down to the last used row. Math.Max keeps the range
                    // valid when a copy has no rows below 5, for example a last row of 4 gives
                    // rows 5 to 5.
                    worksheet.Cells[5, 1, Math.Max(5, worksheet.Dimension.End.Row), quantidadeColunas].Value = null;
                }

                if (worksheet.Tables.Any())
                {
                    // Only the first table is removed. The false argument leaves its cell values
                    // in place.
                    worksheet.Tables.Delete(0, false);
                }

                var tabela = ConverteCSVParaDataTable(arquivoCSV, quantidadeColunas, visao);

                // false means no header row is written, so the first CSV line lands on row 5,
                // under the template's header rows.
                worksheet.Cells["A5"].LoadFromDataTable(tabela, false);
                numeroPlanilha++;
            }
        }
        private DataTable ConverteCSVParaDataTable(string arquivoCSV, int quantidadeColunas, eVisaoRelCursoPresencial visao)
        {
            using (StreamReader sr = new StreamReader(arquivoCSV))
            {
                DataTable dados = new DataTable();

                // One column per template column. Index 10 for Treinamentos, or index 9 for any
                // other view, is created as decimal. For Participacao, column J (index 9) holds
                // decimals.
                for (int i = 0; i < quantidadeColunas; i++)
                {
                    if (i == 10 && visao == eVisaoRelCursoPresencial.Treinamentos ||
                        i == 9 && visao != eVisaoRelCursoPresencial.Treinamentos)
                    {
                        dados.Columns.Add("CargaHorariaDecimal", typeof(decimal));
                    }
                    else
                    {
                        dados.Columns.Add();
                    }
                }

                // Types are set by position, so the template must have more columns than the
                // highest index used. Treinamentos needs 46, Consolidado 44, Participacao 42 and
                // Turma 34; fewer makes the indexer throw.
                AdicionaTipoDataTable(dados, visao);

                while (!sr.EndOfStream)
                {
                    // A plain split on ';' with no quote handling. A field that contains ';'
                    // spreads over the next cells.
                    var linha = sr.ReadLine().Split(';');

                    var rows = dados.NewRow();

                    // Extra fields are dropped and missing ones stay DBNull. With 42 columns, a
                    // 44-field line keeps fields 0–41, and a 40-field line leaves columns 40 and
                    // 41 empty.
                    var qtdItens = quantidadeColunas < linha.Length ? quantidadeColunas : linha.Length;

                    for (int i = 0; i < qtdItens; i++)
                    {
                        // The string is converted to the column's type on assignment. Text the
                        // type cannot take throws, and the export ends with the working folder
                        // deleted.
                        rows[i] = linha[i];
                    }

                    dados.Rows.Add(rows);
                }

                return dados;
            }
        }

        private void PreencherDadosRelatorioTurma(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
        {
            var diretorio = $"{Directory.GetCurrentDirectory()}\\Layout_{filtros.IdUsuarioLogado}_{_idDaExportacao}";
            if (Directory.Exists(diretorio))
            {
                // Unlike the participation path, this one empties the folder first, which also
                // deletes the template copy made by ObtenhaFileInfoTemplate.
                Directory.Delete(diretorio, true);
                Directory.CreateDirectory(diretorio);
            }
            else
            {
                Directory.CreateDirectory(diretorio);
            }

            var exportTurmas = new RelatorioCursoPresencial.ServicoExportarCSVRelCursoPresencial(filtros, diretorio, _repositorioGlobalizationResources, _idiomaCorrente, eVisaoRelCursoPresencial.Turma, _repositorioConfiguracoesProduto);
            // Each returned file goes to one sheet. With three files the sheets are
            // TurmasPresenciais, TurmasPresenciais_1 and TurmasPresenciais_2.
            var CSVList = exportTurmas.ExporteTurmas();

            var quantidadeColunas = worksheet.Dimension.End.Column;
            string worksheetName = "TurmasPresenciais";
            var numeroPlanilha = 0;
            foreach (var arquivoCSV in CSVList)
            {
                if (numeroPlanilha > 0)
                {
                    string worksheetCopyName = $"{worksheetName}_{numeroPlanilha}";
                    worksheet = workbook.Worksheets.Copy(worksheetName, worksheetCopyName);
                    worksheet.Cells[5, 1, Math.Max(5, worksheet.Dimension.End.Row), quantidadeColunas].Value = null;
                }

                if (worksheet.Tables.Any())
                {
                    worksheet.Tables.Delete(0, false);
                }

                // Passing Turma makes AdicionaTipoDataTable type column M and the next one
                // (indexes 12 and 13) and columns T to AH (indexes 19–33) as int.
                var tabela = ConverteCSVParaDataTable(arquivoCSV, quantidadeColunas, eVisaoRelCursoPresencial.Turma);

                worksheet.Cells["A5"].LoadFromDataTable(tabela, false);
                numeroPlanilha++;
            }
        }

        private void PreencherDadosRelatorioTreinamentos(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
        {
            var diretorio = $"{Directory.GetCurrentDirectory()}\\Layout_{filtros.IdUsuarioLogado}_{_idDaExportacao}";
            if (Directory.Exists(diretorio))
            {
                // Same emptying as the Turma path, so only this view's CSV files are in the
                // folder.
                Directory.Delete(diretorio, true);
                Directory.CreateDirectory(diretorio);
            }
            else
            {
                Directory.CreateDirectory(diretorio);
            }

            var exportTreinamentos = new RelatorioCursoPresencial.ServicoExportarCSVRelCursoPresencial(filtros, diretorio, _repositorioGlobalizationResources, _idiomaCorrente, eVisaoRelCursoPresencial.Treinamentos, _repositorioConfiguracoesProduto);
            var CSVList = exportTreinamentos.ExporteTreinamentos();

            var quantidadeColunas = worksheet.Dimension.End.Column;
            string worksheetName = "Treinamentos";
            var numeroPlanilha = 0;
            foreach (var arquivoCSV in CSVList)
            {
                if (numeroPlanilha > 0)
                {
                    string worksheetCopyName = $"{worksheetName}_{numeroPlanilha}";
                    worksheet = workbook.Worksheets.Copy(worksheetName, worksheetCopyName);
                    worksheet.Cells[5, 1, Math.Max(5, worksheet.Dimension.End.Row), quantidadeColunas].Value = null;
                }

                if (worksheet.Tables.Any())
                {
                    worksheet.Tables.Delete(0, false);
                }

                // With Treinamentos, index 10 is the one created as decimal instead of index 9.
                var tabela = ConverteCSVParaDataTable(arquivoCSV, quantidadeColunas, eVisaoRelCursoPresencial.Treinamentos);

                worksheet.Cells["A5"].LoadFromDataTable(tabela, false);
                numeroPlanilha++;
            }
        }
        private void PreencherCabecalhoNovo(ExcelWorksheet worksheet, Image logoCliente)
        {
            // The label comes from resources in the current language. The date uses the process
            // culture's short format, not that language's.
            worksheet.SetValue(DATA_RELATORIO, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            var novoLogo = logoCliente.Redimensionar(MAX_WIDTH, MAX_HEIGHT);
            // SetPosition takes a row and a column here, so the logo's top-left corner goes to row
            // 0, column 1.
            worksheet.Drawings.AddPicture("logoCliente", novoLogo).SetPosition(pixelTop, pixelLeft);
            // Only the resized copy is disposed. logoCliente stays open because the Participacoes
            // case passes it to this method three times.
            novoLogo.Dispose();
        }

        private string ObterResource(string resourceName)
        {
            // Looks up the resource by name and language code, then reads ResourceValue from the
            // result.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }
        private void AdicionaTipoDataTable(DataTable dados, eVisaoRelCursoPresencial visao)
        {
            // The indexes follow the CSV column order for each view. Moving a column in the
            // exporter means moving its index here too.
            if (visao == eVisaoRelCursoPresencial.Treinamentos)
            {
                dados.Columns[11].DataType = typeof(decimal);

                for (int i = 11; i < 34; i++)
                {
                    dados.Columns[i].DataType = typeof(int);
                }

                dados.Columns[41].DataType = typeof(int);
                dados.Columns[42].DataType = typeof(int);
                dados.Columns[43].DataType = typeof(int);
                dados.Columns[44].DataType = typeof(int);
                dados.Columns[45].DataType = typeof(int);
            }

            if (visao == eVisaoRelCursoPresencial.Turma)
            {
                for (int i = 19; i < 34; i++)
                {
                    dados.Columns[i].DataType = typeof(int);
                }

                dados.Columns[12].DataType = typeof(int);
                dados.Columns[13].DataType = typeof(int);
            }

            // Consolidado: columns J (index 9) and AQ and AR (indexes 42 and 43) are decimal, and
            // AG (index 32) is int.
            if (visao == eVisaoRelCursoPresencial.Consolidado)
            {
                dados.Columns[9].DataType = typeof(decimal);
                dados.Columns[32].DataType = typeof(int);
                dados.Columns[42].DataType = typeof(decimal);
                dados.Columns[43].DataType = typeof(decimal);
            }

            // Participacao types only three columns. The decimal in column J (index 9) matches the
            // one set when the columns were created.
            if (visao == eVisaoRelCursoPresencial.Participacao)
            {
                dados.Columns[9].DataType = typeof(decimal);
                dados.Columns[40].DataType = typeof(decimal);
                dados.Columns[41].DataType = typeof(decimal);
            }
        }
    }
}
