/*
 * Builds the planned-versus-completed report for one training plan as Excel bytes. Exportar
 * resolves the language, fetches the theme logo, reads the plan's title translated into that
 * language and loads the report rows for the filter. It then has ExcelReport.GenerateReport fill
 * the header and the listing through a callback. _Idioma must be set before the callback, because
 * ObterResource and the title lookup depend on it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.Repositorios;
using OfficeOpenXml;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarRelatorioPrevistoRealizado : IServicoExportarRelatorioPrevistoRealizado
    {
        /// <summary>
        /// Cells for the issue date, the plan title and the first listing cell.
        /// </summary>
        public const string DataRelatorio = "I1";
        public const string Titulo = "B1";
        public const string Listagem = "A5";

        private readonly IRepositorioPAT _repositorioPAT;

        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioUsuario _repositorioUsuario;
        
        /// <summary>
        /// Set on every Exportar call from filtros.IdIdioma and read by ObterResource.
        /// </summary>
        IIdioma _Idioma;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarRelatorioPrevistoRealizado(IRepositorioPAT repositorioPAT, IServicoIdioma servicoIdioma,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IRepositorioUsuario repositorioUsuario, IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioPAT = repositorioPAT;
            _servicoIdioma = servicoIdioma;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioUsuario = repositorioUsuario;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltroRelatorioPrevistoRealizadoDTO filtros, int IdUsuarioLogado)
        {
            // The language comes from the filter, not from a separate parameter; an unknown id
            // falls back to the first language the service returns.
            _Idioma = _servicoIdioma.ObterPorId(filtros.IdIdioma) ?? _servicoIdioma.ObterTodos().First();
            var nomeTema = _repositorioUsuario.ObterPorId(IdUsuarioLogado).Posicao?.Empresa?.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.GestaoTreinamento);

            var caminhoTemplate = Path.GetFullPath(Configuracoes.TemplatePrevistoRealizadoAssincrono);

            var pat = this._repositorioPAT.ObterPorId(filtros.IdPAT);
            // The header title is the plan's translation for the chosen language.
            var titulo = pat.Traducoes.ObterTraducaoNoIdiomaPorIdioma(_Idioma).Titulo;
            
            // Rows are materialized into a list before generation starts.
            var dados = this._repositorioPAT.GerarDadosRelatorioPrevistoRealizado(filtros).ToList();
            return ExcelReport.GenerateReport(caminhoTemplate, workbook => {
                var worksheet = workbook.Worksheets[1];
                PreencherCabecalho(worksheet, logoCliente, titulo);
                // The original logo is disposed once the header holds its resized copy.
                logoCliente.Dispose();
                PreencherListagem(worksheet, dados);
            });
        }
        
        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente, string tituloPAT)
        {
            worksheet.SetValue(Titulo, tituloPAT);
            worksheet.SetValue(DataRelatorio, $"{this.ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            using (Image logoClienteRedimensionado = logoCliente.Redimensionar(255, 88))
            {
                // Centres the logo vertically in an 88-pixel band. For example, a height of 88
                // gives a top offset of 0 and a height of 40 gives 24.
                worksheet.Drawings.AddPicture("logoCliente", logoClienteRedimensionado).SetPosition(44-logoClienteRedimensionado.Height/2, 1);
            }
        }

        private void PreencherListagem(ExcelWorksheet worksheet, List<lms.dominio.DTO.PAT.RelatorioPrevistoRealizadoDTO> dadosRelatorio)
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
                // Values follow the template's column order: plan data, course data, then four
                // totals. Numbers are stored as text because the columns are strings.
                novaLinha.AddRange(new object[] {
                linha.IdPATLNT,
                linha.TituloPATLNT,
                linha.Categoria,
                linha.TipoInstrucao,                
                linha.TreinamentoLegal,
                linha.IdCurso,
                linha.TipoCurso,
                linha.TituloCurso,
                linha.TotalInscritos,
                linha.TotalPendentes,
                linha.TotalComcluidos,
                linha.TotalReprovados});
                dataTable.Rows.Add(novaLinha.ToArray());
            }

            // With no data, one all-empty row is added so the listing still loads one blank row.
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
