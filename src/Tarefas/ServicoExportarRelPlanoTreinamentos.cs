/*
 * Builds the training plan report as one Excel workbook. Exportar sets the language, loads the
 * client logo and copies the template into a Layout_<user id> folder, then fills the header on the
 * first sheet. PreencherDadosRelatorioTreinamentos has the CSV exporter write files into a
 * separate folder with a GUID in its name and makes one sheet per file with ReplicaAba. It then
 * loads each file at A5 as text and deletes that CSV folder. The header is written before the
 * sheets are copied, so every copy carries the date and logo.
 */
using System;
using System.Data;
using System.Drawing;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelPlanoTreinamento;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarRelPlanoTreinamentos : IServicoExportarRelPlanoTreinamento
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;

        private core.dominio.Core.Entidades.Interfaces.IIdioma _idiomaCorrente;

        private const string DATA_RELATORIO = "K1";
        private const int MAX_WIDTH = 255;
        private const int MAX_HEIGHT = 88;
        private const string LOCALDADOS = "A5";
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarRelPlanoTreinamentos(IRepositorioGlobalizationResources repositorioGlobalizationResources, IServicoIdioma servicoIdioma, IRepositorioUsuario repositorioUsuario, IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos, IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }
        public byte[] Exportar(ParametrosRelPlanoTreinametos filtros, int idIdioma)
        {
            // If no language has this id, the default one is used. ObterResource and the CSV
            // exporter read this field.
            _idiomaCorrente = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();
            var usuario = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado);
            var nomeTema = usuario.Posicao?.Empresa?.NomeTema;
            Image logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.Ead);
            var template = System.IO.Path.GetFullPath(Configuracoes.TemplatePlanoTreinamentoAssincrono);
            // The copy's file name is the literal "relatorio", with no extension.
            using (var package = new ExcelPackage(ObtenhaFileInfoTemplate(usuario.Id, "relatorio", template)))
            {
                ExcelWorkbook workbook = package.Workbook;
                var worksheet = workbook.Worksheets[1];
                // The header must come before the data step, because the sheets are copied there
                // and each copy takes the header with it.
                PreencherCabecalho(worksheet, logoCliente);
                PreencherDadosRelatorioTreinamentos(workbook, worksheet, filtros);
                // The sheet copies are taken, so the logo and its resized copy can be released.
                ((ExcelPicture)worksheet.Drawings["logoCliente"]).Image.Dispose();
                logoCliente.Dispose();
                return package.GetAsByteArray();
            }
        }
        private System.IO.FileInfo ObtenhaFileInfoTemplate(int idUsuarioLogado, string nomeArquivo, string template)
        {
            var diretorioTemp = $"{System.IO.Directory.GetCurrentDirectory()}\\Layout_{idUsuarioLogado}";
            if (System.IO.Directory.Exists(diretorioTemp))
            {
                System.IO.Directory.Delete(diretorioTemp, true);
                System.IO.Directory.CreateDirectory(diretorioTemp);
            }
            else
            {
                System.IO.Directory.CreateDirectory(diretorioTemp);
            }

            using (var package = new ExcelPackage(new System.IO.FileInfo(template)))
            {
                var diretorio = diretorioTemp + @"\" + nomeArquivo;
                return package.File.CopyTo(diretorio);
            }
        }
        private void PreencherDadosRelatorioTreinamentos(ExcelWorkbook workbook, ExcelWorksheet worksheet, ParametrosRelPlanoTreinametos filtros)
        {
            // Each export gets its own folder, so concurrent exports never touch each other's files.
            var diretorio = $"{System.IO.Directory.GetCurrentDirectory()}\\Layout_teste_{Guid.NewGuid():N}";
            if (System.IO.Directory.Exists(diretorio))
            {
                System.IO.Directory.Delete(diretorio, true);
                System.IO.Directory.CreateDirectory(diretorio);
            }
            else
            {
                System.IO.Directory.CreateDirectory(diretorio);
            }

            var exportarPlano = new ServicoExportarCSVRelPlanoDeTreinamento(filtros, diretorio, _repositorioGlobalizationResources, _idiomaCorrente, _repositorioConfiguracoesProdutos);
            // Each returned path is one CSV file, and each file becomes one sheet.
            var CSVList = exportarPlano.Exporte();

            var quantidadeColunas = worksheet.Dimension.End.Column;
            var numeroPlanilha = 0;
            // Each CSV is loaded at A5 of its own sheet: the first file on the template sheet,
            // each later one on a copy of it taken before any file is loaded.
            var planilhas = workbook.ReplicaAba(CSVList.Count - 1);
            foreach (var diretorioCSV in CSVList)
            {
                var tabela = ConverteCSVParaDataTable(diretorioCSV, quantidadeColunas);
                planilhas[numeroPlanilha].Cells[LOCALDADOS].LoadFromDataTable(tabela, false);

                numeroPlanilha++;
            }

            // The CSV folder is deleted only when every file has loaded. An exception before this
            // line leaves it on disk.
            System.IO.Directory.Delete(diretorio, true);
        }
        private DataTable ConverteCSVParaDataTable(string diretorioCSV, int quantidadeColunas)
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(diretorioCSV))
            {
                DataTable dados = new DataTable();

                for (int i = 0; i < quantidadeColunas; i++)
                {
                    // Every column is a string, so numbers from the CSV reach the sheet as text.
                    dados.Columns.Add($"Coluna_{i}", typeof(string));
                }

                while (!sr.EndOfStream)
                {
                    var linha = sr.ReadLine().Split(';');

                    var novaLinha = dados.NewRow();

                    // Fields past the template's width are dropped, and short lines leave the
                    // trailing cells empty. For example, 30 columns and 32 fields keep fields
                    // 0–29.
                    var qtdItens = quantidadeColunas < linha.Length ? quantidadeColunas : linha.Length;

                    for (int i = 0; i < qtdItens; i++)
                    {
                        novaLinha[i] = linha[i];
                    }

                    dados.Rows.Add(novaLinha);
                }

                return dados;
            }
        }
        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            worksheet.SetValue(DATA_RELATORIO, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            var novoLogo = logoCliente.Redimensionar(MAX_WIDTH, MAX_HEIGHT);
            // 44 is half of MAX_HEIGHT, so the logo is centred vertically in an 88-pixel band. A
            // resized height of 61 gives 44 − 30 = 14 pixels from the top.
            var margemLogoEmpresa = 44 - novoLogo.Height / 2;
            worksheet.Drawings.AddPicture("logoCliente", novoLogo).SetPosition(margemLogoEmpresa, 1);
        }

        private string ObterResource(string resourceName)
        {
            // Throws if no resource matches this name and language code, since ResourceValue is
            // read from the result.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }
    }
}
