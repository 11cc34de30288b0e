/*
 * Builds the training-needs survey report as Excel bytes. Exportar resolves the language, fetches
 * the theme logo and loads the survey rows for the filter. It then passes the template path and a
 * fill callback to ExcelReport.GenerateReport. The callback writes the header (title, localized
 * date and logo) and then the listing from A5. _Idioma must be set before the callback runs,
 * because ObterResource reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.Repositorios;
using OfficeOpenXml;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarRelatorioLevantamentoNecessidade : IServicoExportarRelatorioLevantamentoNecessidade
    {
        /// <summary>
        /// Cells for the issue date, the title and the first listing cell.
        /// </summary>
        public const string DataRelatorio = "L1";
        public const string Titulo = "B1";
        public const string Listagem = "A5";

        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioLevantamentoNecessidade _repositorioLevantamentoNecessidade;
        
        /// <summary>
        /// Set on every Exportar call and read by ObterResource.
        /// </summary>
        IIdioma _Idioma;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarRelatorioLevantamentoNecessidade(
            IRepositorioUsuario repositorioUsuario,
            IRepositorioIdioma repositorioIdioma, 
            IRepositorioLevantamentoNecessidade repositorioLevantamentoNecessidade,
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioUsuario = repositorioUsuario;
            _repositorioIdioma = repositorioIdioma;
            _repositorioLevantamentoNecessidade = repositorioLevantamentoNecessidade;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;

        }

        public byte[] Exportar(int Idusuario, int idIdioma, FiltroRelatorioLevantamentoNecessidadeDTO filtros)
        {
            // An unknown language id falls back to the first language the repository returns.
            _Idioma = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();
            var nomeTema = _repositorioUsuario.ObterPorId(Idusuario).Posicao?.Empresa?.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.GestaoTreinamento);

            var caminhoTemplate = Path.GetFullPath(Configuracoes.TemplateLevantamentoNecessidadeAssincrono);

            // Data is read before report generation, outside the fill callback.
            var dadosRelatorio = this._repositorioLevantamentoNecessidade.ObterDadosRelatorio(filtros);
            return ExcelReport.GenerateReport(caminhoTemplate, workbook =>{
                var worksheet = workbook.Worksheets[1];
                PreencherCabecalho(worksheet, logoCliente);
                // The original logo is disposed once the header holds its resized copy; the
                // listing does not need it.
                logoCliente.Dispose();
                PreencherListagem(worksheet, dadosRelatorio);
            });
        }
        
        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            // The title is a fixed Portuguese text, while the date label is localized.
            worksheet.SetValue(Titulo, "Dados Relatorio Levantamento Necessidade");
            worksheet.SetValue(DataRelatorio, $"{this.ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            // The resized copy is disposed as soon as it has been added as a picture.
            using (Image logoClienteRedimensionado = logoCliente.Redimensionar(255, 88))
            {
                // Centres the logo vertically in an 88-pixel band. For example, a resized height
                // of 60 gives a top offset of 44 - 30 = 14; the left offset is 1.
                worksheet.Drawings.AddPicture("logoCliente", logoClienteRedimensionado).SetPosition(44-logoClienteRedimensionado.Height/2, 1);
            }
        }

        /// <summary>
        /// Creates one string column per used template column, so every value is stored as text.
        /// </summary>
        private void PreencherListagem(ExcelWorksheet worksheet, List<lms.dominio.DTO.LevantamentoNecessidade.RelatorioLevantamentoNecessidadeDTO> dadosRelatorio)
        {
            var maximoColunas = worksheet.Dimension.End.Column;
            var dataTable = new DataTable();
            for (var i = 0; i < maximoColunas; i++)
            {
                dataTable.Columns.Add(string.Format("Coluna_{0}", i), typeof(string));
            }

            foreach (var linha in dadosRelatorio)
            {
                var novaLinha = new List<object> {};
                // Supplies 27 values in the template's column order. The template's used range
                // must span at least 27 columns, or Rows.Add rejects the longer array; any extra
                // columns stay empty.
                novaLinha.AddRange(new object[] {
                linha.IdLevantamentoNecessidade,
                linha.Titulo,
                linha.Aprovada,
                linha.justificativa,
                linha.VinculadoAlgumPlano,
                linha.idPAT,
                linha.TituloPAT,
                linha.IdCurso,
                linha.TipoCurso,
                linha.TituloCurso,
                linha.Documento,
                linha.Matricula,
                linha.Nome,
                linha.Email,
                linha.Situacao,
                linha.Empresa,
                linha.CentroCusto,
                linha.Diretoria,
                linha.Unidade,
                linha.Pais,
                linha.Estado,
                linha.Cidade,
                linha.Cargo,
                linha.Nivel,
                linha.Sexo,
                linha.Admissao.HasValue ? linha.Admissao.Value.ToString("dd-MM-yyyy") : "",
                linha.OrgaoResponsavel} );
                dataTable.Rows.Add(novaLinha.ToArray());
            }
            
            // With no data, a single all-empty row is added so the listing still loads one blank
            // row.
            if (!dadosRelatorio.Any())
            {
                dataTable.Rows.Add(new object[] { });
            }

            // false means no header row, so the values start exactly at A5.
            worksheet.Cells[Listagem].LoadFromDataTable(dataTable, false);
        }

        private string ObterResource(string resourceName)
        {
            return this._repositorioGlobalizationResources.ObterPorNameECulture(resourceName, this._Idioma.Sigla).ResourceValue;
        }
    }
}
