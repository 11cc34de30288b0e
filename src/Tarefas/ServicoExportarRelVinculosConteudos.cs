/*
 * Builds the course–content link report as an Excel file in memory. Exportar sets the language,
 * fetches the theme logo and opens a copy of the template in a per-user folder named Layout_<user
 * id> under the process's current directory. The header date and logo are written onto the
 * template sheet. A CSV exporter then writes files into that same folder, and each file is loaded
 * into its own sheet. The folder is deleted afterwards, whether or not building succeeded. The
 * language in _idiomaCorrente is set by Exportar and must be in place before the header text and
 * the CSV exporter use it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarRelVinculosConteudos : IServicoExportarRelVinculosConteudos
    {
        /// <summary>
        /// K1 is the cell that holds the issue-date text.
        /// </summary>
        const string DATA_RELATORIO = "K1";
        /// <summary>
        /// MAX_WIDTH and MAX_HEIGHT are passed to Redimensionar for the logo, and pixelTop and
        /// pixelLeft to SetPosition.
        /// </summary>
        const int MAX_WIDTH = 255;
        const int MAX_HEIGHT = 88;
        const int pixelTop = 0;
        const int pixelLeft = 1;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        /// <summary>
        /// Replaced on every Exportar call and read by ObterResource and the CSV exporter, so it is
        /// shared state of the instance.
        /// </summary>
        IIdioma _idiomaCorrente;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarRelVinculosConteudos(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma, IRepositorioUsuario repositorioUsuario, 
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;
            // Prefers the default language and falls back to the current one only when the default
            // is null.
            _idiomaCorrente = this._servicoIdioma.ObterIdiomaPadrao() ?? this._servicoIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltrosRelatorioVinculosCursosConteudoDTO filtros, int idIdioma)
        {
            // Writes the requested language onto the filter, so the filter object handed to the
            // CSV exporter carries it.
            filtros.IdIdioma = idIdioma;
            // An id with no matching language falls back to the default language.
            _idiomaCorrente = this._servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();

            // A user with no position or no company yields a null theme name, which is passed to
            // the logo service as is.
            var nomeTema = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa?.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.GestaoTreinamento);

            return RetornarRelatorioVinculosConteudos(filtros, logoCliente);
        }

        private byte[] RetornarRelatorioVinculosConteudos(FiltrosRelatorioVinculosCursosConteudoDTO filtros, Image logoCliente)
        {
            try
            {
                // A relative configured path is resolved against the process's current directory.
                var template = Path.GetFullPath(Configuracoes.TemplateVinculosConteudos);
                // Opens the per-user copy of the template, so the template file itself is never
                // edited.
                using (ExcelPackage excelPackage = new ExcelPackage(ObtenhaFileInfoTemplate(filtros.IdUsuarioLogado, "VinculosConteudos_{0}.xlsx", template)))
                {
                    var workbook = excelPackage.Workbook;
                    // The template must contain a sheet named exactly VinculosConteudos; otherwise
                    // worksheet is null.
                    var worksheet = workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("VinculosConteudos"));
                    // The header is written before PreencherDadosRelatorio replicates this sheet.
                    PreencherCabecalho(worksheet, logoCliente);
                    PreencherDadosRelatorio(workbook, worksheet, filtros);
                    // The sheet copies are taken, so the logo and its resized copy can be released.
                    ((ExcelPicture)worksheet.Drawings["logoCliente"]).Image.Dispose();
                    logoCliente.Dispose();
                    // Serializes the package to bytes in memory; the copied file on disk is not
                    // written back.
                    return excelPackage.GetAsByteArray();
                }
            }
            finally
            {
                // Removes the user's folder with its CSV files and template copy.
                var diretorio = Directory.GetCurrentDirectory() + "\\Layout_" + filtros.IdUsuarioLogado;
                // Uses the same folder formula as ObtenhaFileInfoTemplate and
                // PreencherDadosRelatorioInterno, and runs even when building throws.
                if (Directory.Exists(diretorio))
                {
                    Directory.Delete(diretorio, true);
                }
            }
        }

        /// <summary>
        /// Recreates an empty per-user folder on each call, so leftovers from an earlier run for
        /// the same user are wiped. Two exports for the same user at once share this folder.
        /// </summary>
        private FileInfo ObtenhaFileInfoTemplate(int idUsuarioLogado, string nomeArquivo, string template)
        {
            var diretorio = Directory.GetCurrentDirectory() + "\\Layout_" + idUsuarioLogado;

            if (Directory.Exists(diretorio))
            {
                Directory.Delete(diretorio, true);
                Directory.CreateDirectory(diretorio);
            }
            else
            {
                Directory.CreateDirectory(diretorio);
            }

            // The template package is opened only to reach its file. CopyTo without overwrite
            // succeeds because the folder was just emptied, and it returns the FileInfo of the
            // copy.
            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(template)))
            {
                var newPath = diretorio + @"\" + nomeArquivo;
                return excelPackage.File.CopyTo(newPath);
            }
        }

        private void PreencherDadosRelatorio(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioVinculosCursosConteudoDTO filtros)
        {
            PreencherDadosRelatorioInterno(workbook, worksheet, filtros);
        }
        
        private void PreencherDadosRelatorioInterno(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioVinculosCursosConteudoDTO filtros)
        {
            var diretorio = Directory.GetCurrentDirectory() + "\\Layout_" + filtros.IdUsuarioLogado;
            // The exporter writes into the same user folder and returns one CSV path per sheet to
            // fill.
            var paths = new ServicoExportarCSVRelVinculosCursosConteudo(filtros, diretorio, _repositorioGlobalizationResources, this._idiomaCorrente).Exporte();
            string nomepagina = "VinculosConteudos";
            // Takes the column count from the used range of the header-filled sheet. Because K1
            // holds the date, this is at least 11.
            int quantidadeColunas = worksheet.Dimension.End.Column;
            int contador = 0;
            // Asks for one copy fewer than there are CSV files; for example, three paths give two
            // copies. planilhas must hold one sheet per path, since it is indexed by contador.
            var planilhas = workbook.ReplicaAba(paths.Count - 1, worksheet.Index, nomepagina + "_{0}");

            foreach (var item in paths)
            {
                // The first file fills the template sheet itself; each later one fills a copy
                // named with a suffix, e.g. VinculosConteudos_1, taken from the template sheet
                // before any file is loaded.
                worksheet = planilhas[contador];

                // Only the first table on the sheet (index 0) is removed, and only if one exists.
                if (worksheet.Tables.Any())
                    worksheet.Tables.Delete(0);

                var dataTable = ConverteCSVParaDataTable(item, quantidadeColunas);
                // false means no header row is written, so the data starts at row 5 under the
                // template's header rows.
                worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
                contador++;
            }
        }

        /// <summary>
        /// Splits each line on ';' with no handling of quotes. Fields beyond quantidadeColunas are
        /// dropped, and missing ones stay DBNull. For example, with 13 columns a line of 15 fields
        /// keeps its first 13, and a line of 10 leaves 3 empty. An empty file gives zero rows.
        /// </summary>
        private DataTable ConverteCSVParaDataTable(string diretorioCSV, int quantidadeColunas)
        {
            using (StreamReader streamReader = new StreamReader(diretorioCSV))
            {
                var dataTable = new DataTable();

                for (int i = 0; i < quantidadeColunas; i++)
                {
                    // Columns are unnamed and default to string, so every value is loaded as text.
                    dataTable.Columns.Add();
                }

                while (!streamReader.EndOfStream)
                {
                    var linhaCSVSeparado = streamReader.ReadLine().Split(';');
                    var row = dataTable.NewRow();
                    int maximoLaco = quantidadeColunas < linhaCSVSeparado.Length ? quantidadeColunas : linhaCSVSeparado.Length;
                    for (int i = 0; i < maximoLaco; i++)
                    {
                        row[i] = linhaCSVSeparado[i];
                    }

                    dataTable.Rows.Add(row);
                }

                return dataTable;
            }
        }

        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            // The date uses the server's current-culture short format, after the localized "issued
            // on" text.
            worksheet.SetValue(DATA_RELATORIO, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            // The resized copy is not disposed here; it is released through the drawing after the
            // data has been loaded.
            Image logoClienteRedimensionado = logoCliente.Redimensionar(MAX_WIDTH, MAX_HEIGHT);
            worksheet.Drawings.AddPicture("logoCliente", logoClienteRedimensionado).SetPosition(pixelTop, pixelLeft);
        }

        private string ObterResource(string resourceName)
        {
            // Looks up the resource by name and the language's Sigla and reads ResourceValue
            // directly from the result.
            return this._repositorioGlobalizationResources.ObterPorNameECulture(resourceName, this._idiomaCorrente.Sigla).ResourceValue;
        }
    }
}
