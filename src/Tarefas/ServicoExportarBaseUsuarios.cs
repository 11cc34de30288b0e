using Castle.Core;
using Castle.Windsor;
using FluentNHibernate.Testing.Values;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using br.ixvanor.produto.core.aplicacao.Persistencias.Parametrizacoes;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.FiltrosRelatorio;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Servicos;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Util;
using br.ixvanor.produto.lms.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.FiltrosRelatorio;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using br.ixvanor.produto.survey.dominio.Entidades;
using br.ixvanor.produto.survey.dominio.Enumeradores;
using br.ixvanor.produto.survey.persistencia.Persistencias.Parametrizacao;
using br.ixvanor.produto.core.persistencia.Persistencias;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        private IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private IRepositorioUsuario _repositorioUsuario;
        private IRepositorioDepartamento _repositorioDepartamento;
        private IRepositorioDepartamentoNiveisConcatenados _repositorioDepartamentoNiveisConcatenados;
        private IRepositorioIdioma _repositorioIdioma;
        private IIdioma _idiomaCorrente;
        private readonly IRepositorioUsuarioConta _repositorioUsuarioConta;
        private readonly IServicoQRCode _servicoQRCode;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarBaseUsuarios(IRepositorioGlobalizationResources repositorioGlobalizationResources, IRepositorioUsuario repositorioUsuario, IRepositorioDepartamento repositorioDepartamento,
            IRepositorioDepartamentoNiveisConcatenados repositorioDepartamentoNiveisConcatenados
            , IRepositorioIdioma repositorioIdioma, IRepositorioUsuarioConta repositorioUsuarioConta, IServicoQRCode servicoQRCode, IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioUsuario = repositorioUsuario;
            _repositorioDepartamento = repositorioDepartamento;
            _repositorioDepartamentoNiveisConcatenados = repositorioDepartamentoNiveisConcatenados;
            _repositorioIdioma = repositorioIdioma;
            // First() throws on an empty language list, so the fallback after ?? is reached only
            // when the first stored entry itself is null.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _repositorioUsuarioConta = repositorioUsuarioConta;
            _servicoQRCode = servicoQRCode;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, int idIdioma)
        {
            // The language chosen for the report replaces the one picked in the constructor; when
            // the id matches no language, the first stored language is used instead.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            // The logo prefix comes from the theme name of the logged user's company; a user with
            // no position yields a null prefix, which is passed on to the logo service as is.
            string prefixoLogoCliente = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(prefixoLogoCliente, eTipoProjetoLogoCliente.LMS);

            var pathTemplate = Path.GetFullPath(Configuracoes.TemplateExportarBaseUsuarios);

            var usuarioLogadoPossuiRestricaoDeEmpresa = VerificarSeUsuarioLogadoPossuiRestricaoDeEmpresa(idUsuarioLogado);

            return ExcelReport.GenerateReport(pathTemplate, (workbook) =>
            {
                var worksheet = workbook.Worksheets[1];
                List<RelUsuarioConsolidado> usuariosConsolidados = ObterUsuariosConsolidados(filtros, idUsuarioLogado, usuarioLogadoPossuiRestricaoDeEmpresa);

                // The level columns are added only when at least one user has department levels;
                // otherwise the template keeps its original column layout.
                if (usuariosConsolidados.Any(x => x.DepartamentoNiveis.Any()))
                {
                    // Column 17 is where the level columns are inserted; the template's columns
                    // from 17 onward shift right, so the header and listing steps that follow must
                    // run after this insertion to find their cells. The level names are taken from
                    // the first user that has any, so every user is assumed to share that same
                    // number of levels.
                    AdicionarColunasDepartamentoNivel(worksheet, usuariosConsolidados.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 17);
                }
                PreencherCabecalho(worksheet, logoCliente);
                PreencherListagem(worksheet, usuariosConsolidados);
            });
        }

        /// <summary>
        /// Adiciona as colunas do departamento nivel
        /// </summary>
        /// <param name="worksheet">ExcelWorksheet</param>
        /// <param name="departamentoNiveis">Lista de departamento nivel</param>
        /// <param name="startColumn">Inicio da coluna aonde criar as colunas de departamento</param>
        private void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, string[] departamentoNiveis, Int32 startColumn)
        {
            // Conta a quantidade de colunas a serem adicionadas
            Int32 quantidadeDeColunas = departamentoNiveis.Count();

            // Insere as colunas na planilha, deslocando as colunas existentes para a direita
            worksheet.InsertColumn(startColumn, quantidadeDeColunas);

            // Define a cor laranja
            var corLaranja = System.Drawing.ColorTranslator.FromHtml("#F79646");

            // Define o estilo das células
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Font.Bold = true;
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Fill.PatternType = ExcelFillStyle.Solid;

            // Adiciona bordas superior e inferior
            worksheet.Cells[3, startColumn, 4, startColumn + quantidadeDeColunas - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            // Rows 3 and 4 of the inserted columns receive the same medium top and bottom borders
            // as the rest of the header band, so the band stays continuous after the insertion.
            worksheet.Cells[3, startColumn, 4, startColumn + quantidadeDeColunas - 1].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);
            worksheet.Cells[3, startColumn, 4, startColumn + quantidadeDeColunas - 1].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[3, startColumn, 4, startColumn + quantidadeDeColunas - 1].Style.Border.Top.Color.SetColor(System.Drawing.Color.Black);

            // Adiciona borda inferior
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[5, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);

            // Define as cores de fundo e da fonte da linha de titulos
            worksheet.Cells[6, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Fill.BackgroundColor.SetColor(corLaranja);
            worksheet.Cells[6, startColumn, 6, startColumn + quantidadeDeColunas - 1].Style.Font.Color.SetColor(System.Drawing.Color.White);

            int currentColumn = startColumn;
            int index = 0;
            // One column per level, headed by the translated resource "dep_nivel_" plus the
            // zero-based level index, so with three levels starting at column 17 the headers go to
            // columns 17, 18 and 19 under the keys dep_nivel_0, dep_nivel_1 and dep_nivel_2.
            while (currentColumn < startColumn + quantidadeDeColunas)
            {
                // The thin box around each cell is drawn after the medium borders of the whole
                // range, so it replaces them on the edges of cells in rows 5 and 6.
                worksheet.Cells[5, currentColumn].Style.Border.BorderAround(ExcelBorderStyle.Thin, System.Drawing.Color.Black);
                worksheet.Cells[6, currentColumn].Style.Border.BorderAround(ExcelBorderStyle.Thin, System.Drawing.Color.Black);

                worksheet.SetValue(6, currentColumn, ObterResource("dep_nivel_" + index));
                currentColumn++;
                index++;
            }
        }
    }
}
