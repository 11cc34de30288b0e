/*
 * Builds an .xlsx report of in-person course enrollment approval flows, with one sheet for
 * approvals and one for cancellations. ExportarRelatorio sets the report language and copies the
 * configured template. It opens the copy in memory with EPPlus, stamps each sheet's header and
 * logo, then fills each sheet by reading rows from a database iterator into a DataTable that is
 * loaded at A5. The number of approval-level columns is decided at run time. The highest level
 * count for the filters sets how many seven-column blocks are inserted into the sheet and added to
 * the DataTable, and the two must line up column for column. Class cost lookups are cached on the
 * instance and shared by both sheets and by later calls.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.DAO.RelFluxoDeAprovacao;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelFluxoDeCancelamento;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelPresencialParticipacoes;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    /// <summary>
    /// Keeps per-instance state between calls: the report language and the class cost cache. One
    /// instance carries both from one export into the next.
    /// </summary>
    public class ServicoExportarFluxoDeAprovacaoPresencial : IServicoExportarFluxoDeAprovacaoPresencial
    {
        /// <summary>
        /// Cache of class costs keyed by class id, filled by ObtenhaCustoPorPessoaDaTurma. It is
        /// never cleared, so it lasts as long as the instance. Whatever the service returns,
        /// including null, is stored and reused.
        /// </summary>
        private Dictionary<int, DespesaTurmaDTO> _dicionarioCustoPorTurma = new Dictionary<int, DespesaTurmaDTO>();
        /// <summary>
        /// Cell that receives the localized resource text followed by today's date.
        /// </summary>
        private const string DATA_RELATORIO = "K1";
        /// <summary>
        /// Width and height bounds passed to Redimensionar before the logo is placed on a sheet.
        /// </summary>
        private const int MAX_WIDTH = 255;
        private const int MAX_HEIGHT = 88;
        /// <summary>
        /// The approval DataTable has 40 fixed columns before the level blocks, so the first level
        /// column is 41. The cancellation table adds JustificativaSolicitacao and has 41 fixed
        /// columns, so its levels start at 42.
        /// </summary>
        private const int INICIO_COLUNAS_NIVEIS_RELATORIO_FLUXOAPROVACAO = 41;
        private const int INICIO_COLUNAS_NIVEIS_RELATORIO_FLUXOCANCELAMENTO = 42;
        /// <summary>
        /// Departamento is the 26th column in both DataTables, so its row-4 header cell (Z4) gets
        /// the localized title.
        /// </summary>
        private const int COLUNA_DEPARTAMENTO = 26;
        private const string NOME_RESOURCE_DEPARTAMENTO = "departamento";
        /// <summary>
        /// Pixel offsets handed to SetPosition, which puts the logo at the top-left corner of each
        /// sheet.
        /// </summary>
        private const int pixelTop = 0;
        private const int pixelLeft = 1;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        /// <summary>
        /// Language used by ObterResource. The constructor gives it a starting value, and every
        /// ExportarRelatorio call replaces it, so the instance keeps the language of the last
        /// export.
        /// </summary>
        private IIdioma _idiomaCorrente;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IServicoDespesaTurma _servicoDespesaTurma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProduto;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;
        /// <summary>
        /// Built here rather than injected. It answers the highest-approval-level query that sizes
        /// the dynamic columns.
        /// </summary>
        private DAOCursoNivelAprovacao _daoCursoNivelAprovacao;

        public ServicoExportarFluxoDeAprovacaoPresencial(IRepositorioGlobalizationResources repositorioGlobalizationResources, IRepositorioConfiguracoesProdutos repositorioConfiguracoesProduto, IServicoIdioma servicoIdioma, IRepositorioUsuario repositorioUsuario, IServicoDespesaTurma servicoDespesaTurma, IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _servicoIdioma = servicoIdioma;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            // The default language wins. The current language is used only when no default is
            // returned.
            _idiomaCorrente = _servicoIdioma.ObterIdiomaPadrao() ?? _servicoIdioma.ObterIdiomaCorrente();
            _repositorioConfiguracoesProduto = repositorioConfiguracoesProduto;
            _repositorioUsuario = repositorioUsuario;
            _daoCursoNivelAprovacao = new DAOCursoNivelAprovacao();
            _servicoDespesaTurma = servicoDespesaTurma;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        /// <summary>
        /// Runs the whole export and returns the finished workbook as bytes. The order matters: the
        /// language must be set before any resource lookup, and the template copy must exist before
        /// the package opens it. Each sheet's header is written before its data, because filling a
        /// sheet inserts columns from 41 onward. K1 and the logo lie to the left of those columns
        /// and are not shifted.
        /// </summary>
        public byte[] ExportarRelatorio(FiltrosRelatorioCursosDTO filtros, int idIdioma)
        {
            // Writes the language into the caller's filter object, so Converta passes the same
            // language to the database queries.
            filtros.IdIdioma = idIdioma;
            // An id with no matching language falls back to the default language.
            _idiomaCorrente = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();

            var usuario = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado);
            // The null-conditional chain yields a null theme when the user has no position or
            // company. That value goes to the logo service unchanged.
            var temaPersonalizado = usuario.Posicao?.Empresa?.NomeTema;

            // A relative configured path is resolved against the process's current directory.
            var layout = Path.GetFullPath(Configuracoes.TemplateCursoPresencialFluxoAprovacao);
            var nomeDoArquivo = "Fluxo-Aprovacao_{0}.xlsx";

            // The template is copied into a folder owned by this export, and that copy is the file
            // the package opens and edits. The template itself is left unchanged.
            var file = ObtenhaFileInfoTemplate(filtros.IdUsuarioLogado, nomeDoArquivo, layout);
            // The logo is fetched once and shared by both sheets. Each sheet resizes and disposes
            // its own copy, so this image stays usable for the second sheet.
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(temaPersonalizado, eTipoProjetoLogoCliente.FluxoDeAprovacao);
            using (var package = new ExcelPackage(file))
            {
                // The package has read the copy into memory, so this export's folder goes now.
                file.Directory.Delete(true);
                var workbook = package.Workbook;
                // The template must contain sheets with exactly this name and "FluxoCancelamento".
                // The lookup is a plain ordinal string comparison.
                var worksheet = workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("FluxoAprovação"));

                // The header goes first and the rows second, for both sheets. Each sheet gets its
                // own level count and its own column insertion, so the two sheets can end up with
                // different widths.
                PreencherCabecalhoNovo(worksheet, logoCliente);
                PreencherDadosRelFluxoAprovacao(workbook, worksheet, filtros);

                var worksheetCancelamento = workbook.Worksheets.FirstOrDefault(sheet => sheet.Name.Equals("FluxoCancelamento"));
                PreencherCabecalhoNovo(worksheetCancelamento, logoCliente);
                PreencherDadosRelFluxoCancelamento(workbook, worksheetCancelamento, filtros);

                // Serializes the in-memory workbook. Nothing is written back to disk, and the
                // package is disposed when the using block ends.
                return package.GetAsByteArray();
            }
        }

        /// <summary>
        /// Creates the folder Layout_&lt;user id&gt;_&lt;export id&gt; under the current directory,
        /// so two exports of the same user never share a copy. The folder is always empty before
        /// the copy, so CopyTo never finds an existing file at the target path.
        /// </summary>
        private FileInfo ObtenhaFileInfoTemplate(int idUsuarioLogado, string nomeArquivo, string template)
        {
            // The path is built with backslash separators. The GUID in "N" format adds 32 hex
            // digits without hyphens, which keeps each export's folder name distinct.
            var caminhoTemporario = Directory.GetCurrentDirectory() + "\\Layout_" + idUsuarioLogado + "_" + Guid.NewGuid().ToString("N");
            // If a folder with this name is somehow already present, it is deleted with its
            // contents and recreated, never reused.
            if (Directory.Exists(caminhoTemporario))
            {
                Directory.Delete(caminhoTemporario, true);
                Directory.CreateDirectory(caminhoTemporario);
            }
            else
                Directory.CreateDirectory(caminhoTemporario);

            // The template is opened as a package only to reach its File. Disposing the package at
            // the end of the using block leaves the copy untouched.
            FileInfo layoutTemplate = new FileInfo(template);
            using (ExcelPackage templatePackageToCopy = new ExcelPackage(layoutTemplate))
            {
                var caminhoArquivo = caminhoTemporario + "\\" + nomeArquivo;
                // CopyTo without an overwrite flag returns a FileInfo for the new file, and that
                // FileInfo is what ExportarRelatorio opens.
                return templatePackageToCopy.File.CopyTo(caminhoArquivo);
            }
        }

        /// <summary>
        /// Writes the issue-date line into K1 and places the resized client logo on the given
        /// sheet. It runs once for each of the two sheets.
        /// </summary>
        private void PreencherCabecalhoNovo(ExcelWorksheet worksheet, Image logoCliente)
        {
            // The date uses the short date format of the thread's culture, not the report language
            // chosen in ExportarRelatorio. Only the prefix text comes from the resource table.
            worksheet.SetValue(DATA_RELATORIO, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            var logo = logoCliente.Redimensionar(MAX_WIDTH, MAX_HEIGHT);
            // The picture is always named "logoCliente". Each sheet has its own Drawings
            // collection, so both sheets can use this name.
            worksheet.Drawings.AddPicture("logoCliente", logo).SetPosition(pixelTop, pixelLeft);
            // Only the resized copy is disposed here. The caller's original logo stays alive for
            // the next sheet.
            logo.Dispose();
        }

        /// <summary>
        /// Fills the approval sheet. It reads the highest level count, renames the Departamento
        /// header, inserts and styles the level columns, then streams every iterator row into a
        /// DataTable with the matching schema. The table is written at A5 in one call.
        /// </summary>
        private void PreencherDadosRelFluxoAprovacao(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
        {
            ParametrosRelCursoPresencial parametros = Converta(filtros);
            // The iterator hands out one DTO per ObtenhaProximo call and returns null when the
            // rows run out. FinalizeIterator in the finally block ends it once it has been read.
            IteratorRelFluxoDeAprovacaoPresencial iterador = new IteratorRelFluxoDeAprovacaoPresencial(parametros);

            // The second argument is false here and true in the cancellation sheet. The result
            // sets both the number of inserted sheet columns and the number of level columns in
            // the DataTable.
            int quantidadeMaximaDeAprovacoes = _daoCursoNivelAprovacao.ObterMaiorNivelDeAprovacao(parametros, false);

            AdicionaNomeDinamicoColunaRelatorio(worksheet, COLUNA_DEPARTAMENTO, NOME_RESOURCE_DEPARTAMENTO);

            // When the count is 0, nothing is inserted. The template's final-approver columns then
            // stay at 41, which matches a DataTable with no level columns.
            if (quantidadeMaximaDeAprovacoes > 0)
            {
                AdicionarColunasDinamicasNiveis(worksheet, INICIO_COLUNAS_NIVEIS_RELATORIO_FLUXOAPROVACAO, quantidadeMaximaDeAprovacoes);
            }

            try
            {
                DadosRelFluxoAprovacaoDTO item = iterador.ObtenhaProximo();
                // The same count used for the sheet insertion sizes the table. Without it,
                // LoadFromDataTable would write values under the wrong headers.
                DataTable dadosAExportados = ObtenhaDataTableFluxoDeAprovacao(quantidadeMaximaDeAprovacoes);
                while (item != null)
                {
                    // Rows of the same class reuse the cached cost, so the cost service is called
                    // once per distinct class id.
                    DespesaTurmaDTO dadosDoCustoDaTurma = ObtenhaCustoPorPessoaDaTurma(item.Turma.Id);

                    // NewRow gives a row with the table's schema. The row becomes part of the
                    // table only at Rows.Add.
                    DataRow row = dadosAExportados.NewRow();

                    row["IdCurso"] = item.Curso.Id;
                    row["Curso"] = item.Curso.Titulo;
                    row["Tipo"] = item.Curso.Tipo;
                    // Course content goes through RemoverTagsHtml before it is stored in the cell.
                    row["ConteudoCurso"] = item.Curso.ConteudoCurso.RemoverTagsHtml();
                    row["Origem"] = item.Curso.Origens;
                    row["Categorias"] = item.Curso.Categorias;
                    row["Fornecedor"] = item.Fornecedor.NomeFantasia;
                    row["CNPJdoFornecedor"] = item.Fornecedor.CNPJ;
                    row["Cargahoraria"] = item.Curso.CargaHoraria;
                    row["Aula"] = item.Aula.Descricao;
                    row["Turma"] = item.Turma.Descricao;
                    row["LocaldaTurma"] = item.LocalDaTurma;
                    row["Agenda"] = item.DataAgenda;
                    // Dates are stored as dd/MM/yyyy text, because every DataTable column is a
                    // string column. The cells therefore hold text, not Excel dates.
                    row["DataInicio"] = item.DataInicio.ToString("dd/MM/yyyy");
                    row["DataFim"] = item.DataFim.ToString("dd/MM/yyyy");
                    row["MoedadaInscricao"] = dadosDoCustoDaTurma.SiglaMoedaOficia;
                    // Currency and value come from the class cost, so every participant in the
                    // same class shows the same enrollment value.
                    row["ValordaInscricao"] = dadosDoCustoDaTurma.Valor;
                    row["Documento"] = item.Usuario.DocumentoNumero;
                    row["Email"] = item.Usuario.Email;
                    row["Matricula"] = item.Usuario.Matricula;
                    row["NomeCompleto"] = item.Usuario.Nome;
                    row["NomeCivil"] = item.Usuario.NomeCivil;
                    row["Situacao"] = item.Usuario.Situacao;
                    row["Empresa"] = item.Usuario.EmpresaDescricao;
                    row["Diretoria"] = item.Usuario.DiretoriaDescricao;
                    row["Departamento"] = item.Usuario.Departamento;
                    row["CentroCusto"] = item.Usuario.CentroCustoDescricao;
                    row["Unidade"] = item.Usuario.UnidadeDescricao;
                    row["Nivel"] = item.Usuario.CargoNivel;
                    row["Cargo"] = item.Usuario.CargoDescricao;
                    row["Sexo"] = item.Usuario.Sexo;
                    row["Adminissao"] = item.Usuario.Admissao;
                    row["PublicoAlvo"] = item.Usuario.PublicoAlvo;
                    row["FatordeExposicao"] = item.Usuario.OrgaoResponsavel;
                    row["ListadeEspera"] = item.FluxoDeAprovacao.ListaDeEspera;
                    row["StatusSolicitacao"] = item.StatusSolicitacao;
                    row["DatadaSolicitacao"] = item.FluxoDeAprovacao.DataDeSolicitacao.ToString("dd/MM/yyyy");
                    row["DatadaAprovacaoCancelamento"] = item.FluxoDeAprovacao.DataDeAprovacaoOuCancelamento.ToString("dd/MM/yyyy");
                    row["UltimaAtualizacao"] = item.FluxoDeAprovacao.UltimaAtualizacao.ToString("dd/MM/yyyy");
                    row["NiveisdeAprovacao"] = item.FluxoDeAprovacao.NiveisDeAprovacao;

                    // Levels run from 1 to the maximum. For example, with a maximum of 3 and an
                    // item holding 2 approvers, levels 1 and 2 take indices 0 and 1, and level 3
                    // falls into the placeholder branch.
                    for (int i = 1; i <= quantidadeMaximaDeAprovacoes; i++)
                    {
                        var indiceAprovador = i - 1;
                        // ElementAtOrDefault returns null past the end of the list, as well as for
                        // a null entry, so the indexing below is reached only for an existing
                        // approver.
                        if (item.Aprovadores.ElementAtOrDefault(indiceAprovador) != null)
                        {
                            row[$"DocumentoNivel_{i}"] = item.Aprovadores[indiceAprovador].DocumentoNivel;
                            row[$"NomeNivel_{i}"] = item.Aprovadores[indiceAprovador].NomeNivel;
                            row[$"EmailNivel_{i}"] = item.Aprovadores[indiceAprovador].EmailNivel;
                            row[$"SituacaoNivel_{i}"] = item.Aprovadores[indiceAprovador].SituacaoNivel;
                            row[$"StatusNivel_{i}"] = item.Aprovadores[indiceAprovador].StatusNivel;
                            row[$"JustificativaNivel_{i}"] = item.Aprovadores[indiceAprovador].JustificativaNivel;
                            row[$"DataNivel_{i}"] = item.Aprovadores[indiceAprovador].DataNivel.ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            // Placeholders fill every column of a missing level, so the row has a
                            // value in each column of the block.
                            row[$"DocumentoNivel_{i}"] = "--";
                            row[$"NomeNivel_{i}"] = "--";
                            row[$"EmailNivel_{i}"] = "--";
                            row[$"SituacaoNivel_{i}"] = "--";
                            row[$"StatusNivel_{i}"] = "--";
                            row[$"JustificativaNivel_{i}"] = "--";
                            row[$"DataNivel_{i}"] = "--";
                        }
                    }

                    // The final-approver columns come after the whole level block, matching where
                    // InsertColumn pushed their template headers.
                    row["DocumentoAprovadorFinal"] = item.AprovadorFinal.DocumentoAprovadorFinal;
                    row["NomeAprovadorFinal"] = item.AprovadorFinal.NomeAprovadorFinal;
                    row["EmailAprovadorFinal"] = item.AprovadorFinal.EmailAprovadorFinal;
                    row["SituacaoAprovadorFinal"] = item.AprovadorFinal.SituacaoAprovadorFinal;
                    row["StatusAprovadorFinal"] = item.AprovadorFinal.StatusAprovadorFinal;
                    row["JustificativaAprovadorFinal"] = item.AprovadorFinal.JustificativaAprovadorFinal;
                    row["DataAprovadorFinal"] = item.AprovadorFinal.DataAprovadorFinal.ToString("dd/MM/yyyy");
                    // This column exists only in the approval schema. The cancellation sheet has
                    // no such column.
                    row["StatusAtualDaInscricao"] = item.StatusAtualDaInscricao;

                    dadosAExportados.Rows.Add(row);
                    item = iterador.ObtenhaProximo();
                }

                // The table is written starting at A5 with no header row, so values land by
                // position under the headers in rows 3 and 4. The DataTable column order must
                // match the sheet's column order exactly.
                worksheet.Cells["A5"].LoadFromDataTable(dadosAExportados, false);
            }
            finally
            {
                // Runs whether the loop finishes or throws, so the iterator is always finalized
                // once the try block has been entered.
                iterador.FinalizeIterator();
            }
        }

        /// <summary>
        /// Fills the cancellation sheet the same way as the approval sheet. The differences are the
        /// cancellation iterator, the true flag on the level query, the extra
        /// JustificativaSolicitacao column that moves the level block to 42, and approvers read
        /// from AprovadoresCancelamento. This sheet also has no StatusAtualDaInscricao column.
        /// </summary>
        private void PreencherDadosRelFluxoCancelamento(ExcelWorkbook workbook, ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
        {
            ParametrosRelCursoPresencial parametros = Converta(filtros);
            var iterador = new IteratorRelFluxoDeAprovacaoPresencialCancelamento(parametros);

            // The true flag asks for the level count on the cancellation side. It can differ from
            // the approval sheet's count.
            int quantidadeMaximaDeAprovacoes = _daoCursoNivelAprovacao.ObterMaiorNivelDeAprovacao(parametros, true);

            AdicionaNomeDinamicoColunaRelatorio(worksheet, COLUNA_DEPARTAMENTO, NOME_RESOURCE_DEPARTAMENTO); 

            if (quantidadeMaximaDeAprovacoes > 0)
            {
                // The block starts one column later than in the approval sheet because of the
                // extra solicitation-justification column.
                AdicionarColunasDinamicasNiveis(worksheet, INICIO_COLUNAS_NIVEIS_RELATORIO_FLUXOCANCELAMENTO, quantidadeMaximaDeAprovacoes);
            }

            try
            {
                var item = iterador.ObtenhaProximo();
                DataTable dadosAExportados = ObtenhaDataTableFluxoDeAprovacaoCancelamento(quantidadeMaximaDeAprovacoes);
                while (item != null)
                {
                    // This reads the same cache the approval sheet filled, so classes already seen
                    // there cost no further service call.
                    DespesaTurmaDTO dadosDoCustoDaTurma = ObtenhaCustoPorPessoaDaTurma(item.Turma.Id);

                    DataRow row = dadosAExportados.NewRow();

                    row["IdCurso"] = item.Curso.Id;
                    row["Curso"] = item.Curso.Titulo;
                    row["Tipo"] = item.Curso.Tipo;
                    row["ConteudoCurso"] = item.Curso.ConteudoCurso.RemoverTagsHtml();
                    row["Origem"] = item.Curso.Origens;
                    row["Categorias"] = item.Curso.Categorias;
                    row["Fornecedor"] = item.Fornecedor.NomeFantasia;
                    row["CNPJdoFornecedor"] = item.Fornecedor.CNPJ;
                    row["Cargahoraria"] = item.Curso.CargaHoraria;
                    row["Aula"] = item.Aula.Descricao;
                    row["Turma"] = item.Turma.Descricao;
                    row["LocaldaTurma"] = item.LocalDaTurma;
                    row["Agenda"] = item.DataAgenda;
                    row["DataInicio"] = item.DataInicio.ToString("dd/MM/yyyy");
                    row["DataFim"] = item.DataFim.ToString("dd/MM/yyyy");
                    row["MoedadaInscricao"] = dadosDoCustoDaTurma.SiglaMoedaOficia;
                    row["ValordaInscricao"] = dadosDoCustoDaTurma.Valor;
                    row["Documento"] = item.Usuario.DocumentoNumero;
                    row["Email"] = item.Usuario.Email;
                    row["Matricula"] = item.Usuario.Matricula;
                    row["NomeCompleto"] = item.Usuario.Nome;
                    row["NomeCivil"] = item.Usuario.NomeCivil;
                    row["Situacao"] = item.Usuario.Situacao;
                    row["Empresa"] = item.Usuario.EmpresaDescricao;
                    row["Diretoria"] = item.Usuario.DiretoriaDescricao;
                    row["Departamento"] = item.Usuario.Departamento;
                    row["CentroCusto"] = item.Usuario.CentroCustoDescricao;
                    row["Unidade"] = item.Usuario.UnidadeDescricao;
                    row["Nivel"] = item.Usuario.CargoNivel;
                    row["Cargo"] = item.Usuario.CargoDescricao;
                    row["Sexo"] = item.Usuario.Sexo;
                    row["Adminissao"] = item.Usuario.Admissao;
                    row["PublicoAlvo"] = item.Usuario.PublicoAlvo;
                    row["FatordeExposicao"] = item.Usuario.OrgaoResponsavel;
                    row["ListadeEspera"] = item.FluxoDeAprovacao.ListaDeEspera;
                    row["StatusSolicitacao"] = item.StatusSolicitacao;
                    // This is the extra column in the cancellation schema. It sits between
                    // StatusSolicitacao and DatadaSolicitacao, and its position must match the
                    // template's column 37.
                    row["JustificativaSolicitacao"] = item.JustificativaSolicitacao;
                    row["DatadaSolicitacao"] = item.FluxoDeAprovacao.DataDeSolicitacao.ToString("dd/MM/yyyy");
                    row["DatadaAprovacaoCancelamento"] = item.FluxoDeAprovacao.DataDeAprovacaoOuCancelamento.ToString("dd/MM/yyyy");
                    row["UltimaAtualizacao"] = item.FluxoDeAprovacao.UltimaAtualizacao.ToString("dd/MM/yyyy");
                    row["NiveisdeAprovacao"] = item.FluxoDeAprovacao.NiveisDeAprovacao;

                    for (int i = 1; i <= quantidadeMaximaDeAprovacoes; i++)
                    {
                        // Same guard as in the approval sheet, but it reads the cancellation
                        // approver list.
                        if (item.AprovadoresCancelamento.ElementAtOrDefault(i - 1) != null)
                        {
                            row[$"DocumentoNivel_{i}"] = item.AprovadoresCancelamento[i - 1].DocumentoNivel;
                            row[$"NomeNivel_{i}"] = item.AprovadoresCancelamento[i - 1].NomeNivel;
                            row[$"EmailNivel_{i}"] = item.AprovadoresCancelamento[i - 1].EmailNivel;
                            row[$"SituacaoNivel_{i}"] = item.AprovadoresCancelamento[i - 1].SituacaoNivel;
                            row[$"StatusNivel_{i}"] = item.AprovadoresCancelamento[i - 1].StatusNivel;
                            row[$"JustificativaNivel_{i}"] = item.AprovadoresCancelamento[i - 1].JustificativaNivel;
                            row[$"DataNivel_{i}"] = item.AprovadoresCancelamento[i - 1].DataNivel.ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            row[$"DocumentoNivel_{i}"] = "--";
                            row[$"NomeNivel_{i}"] = "--";
                            row[$"EmailNivel_{i}"] = "--";
                            row[$"SituacaoNivel_{i}"] = "--";
                            row[$"StatusNivel_{i}"] = "--";
                            row[$"JustificativaNivel_{i}"] = "--";
                            row[$"DataNivel_{i}"] = "--";
                        }
                    }

                    row["DocumentoAprovadorFinal"] = item.AprovadorFinal.DocumentoAprovadorFinal;
                    row["NomeAprovadorFinal"] = item.AprovadorFinal.NomeAprovadorFinal;
                    row["EmailAprovadorFinal"] = item.AprovadorFinal.EmailAprovadorFinal;
                    row["SituacaoAprovadorFinal"] = item.AprovadorFinal.SituacaoAprovadorFinal;
                    row["StatusAprovadorFinal"] = item.AprovadorFinal.StatusAprovadorFinal;
                    row["JustificativaAprovadorFinal"] = item.AprovadorFinal.JustificativaAprovadorFinal;
                    row["DataAprovadorFinal"] = item.AprovadorFinal.DataAprovadorFinal.ToString("dd/MM/yyyy");

                    dadosAExportados.Rows.Add(row);
                    item = iterador.ObtenhaProximo();
                }

                // Positional load at A5, as in the approval sheet. The column order of
                // ObtenhaDataTableFluxoDeAprovacaoCancelamento must match this sheet's layout.
                worksheet.Cells["A5"].LoadFromDataTable(dadosAExportados, false);
            }
            finally
            {
                // Finalizes the cancellation iterator even if a row fails to build.
                iterador.FinalizeIterator();
            }
        }

        /// <summary>
        /// Builds the approval schema. Every column added by name alone is a string column. The
        /// order of the Columns.Add calls is the order of the sheet columns, because the load at A5
        /// is positional.
        /// </summary>
        private DataTable ObtenhaDataTableFluxoDeAprovacao(int quantidadeMaximaDeAprovacoes)
        {
            DataTable dadosAExportados = new DataTable("Geral");

            dadosAExportados.Columns.Add("IdCurso");
            dadosAExportados.Columns.Add("Curso");
            dadosAExportados.Columns.Add("Tipo");
            dadosAExportados.Columns.Add("ConteudoCurso");
            dadosAExportados.Columns.Add("Origem");
            dadosAExportados.Columns.Add("Categorias");
            dadosAExportados.Columns.Add("Fornecedor");
            dadosAExportados.Columns.Add("CNPJdoFornecedor");
            dadosAExportados.Columns.Add("Cargahoraria");
            dadosAExportados.Columns.Add("Aula");
            dadosAExportados.Columns.Add("Turma");
            dadosAExportados.Columns.Add("LocaldaTurma");
            dadosAExportados.Columns.Add("Agenda");
            dadosAExportados.Columns.Add("DataInicio");
            dadosAExportados.Columns.Add("DataFim");
            dadosAExportados.Columns.Add("MoedadaInscricao");
            dadosAExportados.Columns.Add("ValordaInscricao");
            dadosAExportados.Columns.Add("Documento");
            dadosAExportados.Columns.Add("Email");
            dadosAExportados.Columns.Add("Matricula");
            dadosAExportados.Columns.Add("NomeCompleto");
            dadosAExportados.Columns.Add("NomeCivil");
            dadosAExportados.Columns.Add("Situacao");
            dadosAExportados.Columns.Add("Empresa");
            dadosAExportados.Columns.Add("Diretoria");
            dadosAExportados.Columns.Add("Departamento");
            dadosAExportados.Columns.Add("CentroCusto");
            dadosAExportados.Columns.Add("Unidade");
            dadosAExportados.Columns.Add("Nivel");
            dadosAExportados.Columns.Add("Cargo");
            dadosAExportados.Columns.Add("Sexo");
            dadosAExportados.Columns.Add("Adminissao");
            dadosAExportados.Columns.Add("PublicoAlvo");
            dadosAExportados.Columns.Add("FatordeExposicao");
            dadosAExportados.Columns.Add("ListadeEspera");
            dadosAExportados.Columns.Add("StatusSolicitacao");
            dadosAExportados.Columns.Add("DatadaSolicitacao");
            dadosAExportados.Columns.Add("DatadaAprovacaoCancelamento");
            dadosAExportados.Columns.Add("UltimaAtualizacao");
            dadosAExportados.Columns.Add("NiveisdeAprovacao");
            // Each level adds seven columns in the same order as the titles in
            // AdicionarColunasDinamicasNiveis. For example, 2 levels add 14 columns,
            // DocumentoNivel_1 through DataNivel_2, at sheet columns 41 to 54.
            for (int i = 1; i <= quantidadeMaximaDeAprovacoes; i++)
            {
                dadosAExportados.Columns.Add($"DocumentoNivel_{i}");
                dadosAExportados.Columns.Add($"NomeNivel_{i}");
                dadosAExportados.Columns.Add($"EmailNivel_{i}");
                dadosAExportados.Columns.Add($"SituacaoNivel_{i}");
                dadosAExportados.Columns.Add($"StatusNivel_{i}");
                dadosAExportados.Columns.Add($"JustificativaNivel_{i}");
                dadosAExportados.Columns.Add($"DataNivel_{i}");
            }
            // These follow the level block. With 0 levels they sit directly after
            // NiveisdeAprovacao, at column 41.
            dadosAExportados.Columns.Add("DocumentoAprovadorFinal");
            dadosAExportados.Columns.Add("NomeAprovadorFinal");
            dadosAExportados.Columns.Add("EmailAprovadorFinal");
            dadosAExportados.Columns.Add("SituacaoAprovadorFinal");
            dadosAExportados.Columns.Add("StatusAprovadorFinal");
            dadosAExportados.Columns.Add("JustificativaAprovadorFinal");
            dadosAExportados.Columns.Add("DataAprovadorFinal");
            // This is the last column of the approval schema and has no counterpart in the
            // cancellation schema.
            dadosAExportados.Columns.Add("StatusAtualDaInscricao");

            return dadosAExportados;
        }

        /// <summary>
        /// Builds the cancellation schema. It is the approval schema plus JustificativaSolicitacao
        /// and minus StatusAtualDaInscricao, so the level block starts at column 42.
        /// </summary>
        private DataTable ObtenhaDataTableFluxoDeAprovacaoCancelamento(int quantidadeMaximaDeAprovacoes)
        {
            DataTable dadosAExportados = new DataTable("Geral");

            dadosAExportados.Columns.Add("IdCurso");
            dadosAExportados.Columns.Add("Curso");
            dadosAExportados.Columns.Add("Tipo");
            dadosAExportados.Columns.Add("ConteudoCurso");
            dadosAExportados.Columns.Add("Origem");
            dadosAExportados.Columns.Add("Categorias");
            dadosAExportados.Columns.Add("Fornecedor");
            dadosAExportados.Columns.Add("CNPJdoFornecedor");
            dadosAExportados.Columns.Add("Cargahoraria");
            dadosAExportados.Columns.Add("Aula");
            dadosAExportados.Columns.Add("Turma");
            dadosAExportados.Columns.Add("LocaldaTurma");
            dadosAExportados.Columns.Add("Agenda");
            dadosAExportados.Columns.Add("DataInicio");
            dadosAExportados.Columns.Add("DataFim");
            dadosAExportados.Columns.Add("MoedadaInscricao");
            dadosAExportados.Columns.Add("ValordaInscricao");
            dadosAExportados.Columns.Add("Documento");
            dadosAExportados.Columns.Add("Email");
            dadosAExportados.Columns.Add("Matricula");
            dadosAExportados.Columns.Add("NomeCompleto");
            dadosAExportados.Columns.Add("NomeCivil");
            dadosAExportados.Columns.Add("Situacao");
            dadosAExportados.Columns.Add("Empresa");
            dadosAExportados.Columns.Add("Diretoria");
            dadosAExportados.Columns.Add("Departamento");
            dadosAExportados.Columns.Add("CentroCusto");
            dadosAExportados.Columns.Add("Unidade");
            dadosAExportados.Columns.Add("Nivel");
            dadosAExportados.Columns.Add("Cargo");
            dadosAExportados.Columns.Add("Sexo");
            dadosAExportados.Columns.Add("Adminissao");
            dadosAExportados.Columns.Add("PublicoAlvo");
            dadosAExportados.Columns.Add("FatordeExposicao");
            dadosAExportados.Columns.Add("ListadeEspera");
            dadosAExportados.Columns.Add("StatusSolicitacao");
            // This extra column moves every later column one place to the right compared with the
            // approval schema.
            dadosAExportados.Columns.Add("JustificativaSolicitacao");
            dadosAExportados.Columns.Add("DatadaSolicitacao");
            dadosAExportados.Columns.Add("DatadaAprovacaoCancelamento");
            dadosAExportados.Columns.Add("UltimaAtualizacao");
            dadosAExportados.Columns.Add("NiveisdeAprovacao");
            for (int i = 1; i <= quantidadeMaximaDeAprovacoes; i++)
            {
                dadosAExportados.Columns.Add($"DocumentoNivel_{i}");
                dadosAExportados.Columns.Add($"NomeNivel_{i}");
                dadosAExportados.Columns.Add($"EmailNivel_{i}");
                dadosAExportados.Columns.Add($"SituacaoNivel_{i}");
                dadosAExportados.Columns.Add($"StatusNivel_{i}");
                dadosAExportados.Columns.Add($"JustificativaNivel_{i}");
                dadosAExportados.Columns.Add($"DataNivel_{i}");
            }
            dadosAExportados.Columns.Add("DocumentoAprovadorFinal");
            dadosAExportados.Columns.Add("NomeAprovadorFinal");
            dadosAExportados.Columns.Add("EmailAprovadorFinal");
            dadosAExportados.Columns.Add("SituacaoAprovadorFinal");
            dadosAExportados.Columns.Add("StatusAprovadorFinal");
            dadosAExportados.Columns.Add("JustificativaAprovadorFinal");
            dadosAExportados.Columns.Add("DataAprovadorFinal");

            return dadosAExportados;
        }

        /// <summary>
        /// Puts a localized title into row 4, the header row just above the data that starts at row
        /// 5.
        /// </summary>
        private void AdicionaNomeDinamicoColunaRelatorio(ExcelWorksheet worksheet, int numeroColuna, string resource)
        {
            worksheet.SetValue(4, numeroColuna, ObterResource(resource));
        }

        /// <summary>
        /// Inserts and styles one seven-column header block per level on a sheet. The titles go in
        /// row 4, and row 3 gets only borders and fill.
        /// </summary>
        private void AdicionarColunasDinamicasNiveis(ExcelWorksheet worksheet, int colunaInicial, int quantidadeMaximaDeNiveis)
        {
            // The seven titles per level must stay in the same order as the per-level DataTable
            // columns. "{0}" is replaced with the level number below.
            var colunasDinamicas = new[] { "Documento Nível {0}", "Nome Nível {0}","Email NÍvel {0}","Situação Nível {0}", "Status Nível {0}","Justificativa Nível {0}","Data Nivel {0}" };
            // Example: 3 levels times 7 titles gives 21 inserted columns.
            var qtdColunas = colunasDinamicas.Length * quantidadeMaximaDeNiveis;
            // Example: 41 + 21 - 1 = 61, the last column of the inserted block.
            int coluna = colunaInicial + qtdColunas - 1;

            // InsertColumn shifts the template's columns from colunaInicial onward to the right by
            // qtdColunas. That moves the final-approver headers past the new block.
            worksheet.InsertColumn(colunaInicial, qtdColunas);

            Color roxo = ColorTranslator.FromHtml("#7030a0");

            // Rows 3 and 4 of the new block get bold, centered text and a solid fill pattern.
            worksheet.Cells[3, colunaInicial, 4, coluna].Style.Font.Bold = true;
            worksheet.Cells[3, colunaInicial, 4, coluna].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, colunaInicial, 4, coluna].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, colunaInicial, 4, coluna].Style.Fill.PatternType = ExcelFillStyle.Solid;

            // Row 3 of the block gets medium black top and bottom borders.
            worksheet.Cells[3, colunaInicial, 3, coluna].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[3, colunaInicial, 3, coluna].Style.Border.Bottom.Color.SetColor(Color.Black);
            worksheet.Cells[3, colunaInicial, 3, coluna].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[3, colunaInicial, 3, coluna].Style.Border.Top.Color.SetColor(Color.Black);

            worksheet.Cells[3, colunaInicial, 4, coluna].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[3, colunaInicial, 4, coluna].Style.Border.Bottom.Color.SetColor(Color.Black);

            // The row-4 titles get a purple background with white text.
            worksheet.Cells[4, colunaInicial, 4, coluna].Style.Fill.BackgroundColor.SetColor(roxo);
            worksheet.Cells[4, colunaInicial, 4, coluna].Style.Font.Color.SetColor(Color.White);

            // Walks the levels and titles in the same nested order as the DataTable columns, so
            // each title sits above its data.
            for (int i = 1; i <= quantidadeMaximaDeNiveis; i++)
            {
                foreach (var nomeColunaDinamica in colunasDinamicas)
                {
                    var colunaDinamica = nomeColunaDinamica.Replace("{0}", i.ToString());
                    // Column = (level − 1) × 7 + title index + start. For example, level 2,
                    // "Status Nível" (index 4), starting at 41: 7 + 4 + 41 = 52.
                    int col = ((i - 1) * colunasDinamicas.Length) + colunasDinamicas.ToList().IndexOf(nomeColunaDinamica) + colunaInicial;

                    // The thin border around each cell is applied after the range borders above,
                    // so its sides are the last ones set.
                    worksheet.Cells[3, col].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                    worksheet.Cells[4, col].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                    // Only row 4 receives text. Row 3 of the block stays empty.
                    worksheet.Cells[4, col].Value = colunaDinamica;
                }
            }
        }

        /// <summary>
        /// Looks up a resource by name and by the code (Sigla) of the current language. It depends
        /// on _idiomaCorrente, which ExportarRelatorio sets.
        /// </summary>
        private string ObterResource(string resourceName)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        /// <summary>
        /// Maps the filter DTO into the parameter object expected by the iterators and the DAO. It
        /// is called once per sheet, so each sheet gets its own object. Each ToList builds a new
        /// list from the filter's collection.
        /// </summary>
        private ParametrosRelCursoPresencial Converta(FiltrosRelatorioCursosDTO filtros)
        {
            return new ParametrosRelCursoPresencial()
            {
                IdUsuarioLogado = filtros.IdUsuarioLogado,
                Idioma = filtros.IdIdioma,
                SomenteUltimaRodada = filtros.SomenteUltimaRodada,
                IncluirInscricoesCanceladas = filtros.IncluirInscricoesCanceladas,
                EhPainelDoTutor = filtros.EhTutoria,
                ParametrosDeCurso = new ParametrosDeCurso
                {
                    ListaDeIdCurso = filtros.Cursos.ToList(),
                    ListaDeIdOrigem = filtros.Origens.ToList(),
                    ListaIdPublicoAlvo = filtros.PublicosAlvo.ToList(),
                    IntervaloDeDatas = new IntervaloDeDatas
                    {
                        DataInicio = filtros.DataRealiazacaoDe,
                        DataFim = filtros.DataRealiazacaoAte,
                    },
                    GrupoCurso = filtros.GrupoCurso,
                    CursoStatus = filtros.CursoStatus
                },
                ParametrosDeUsuario = new ParametrosDeUsuario
                {
                    ListaDeIdUsuario = filtros.UsuariosParaConsiderar.ToList(),
                    EmpresaId = filtros.IdEmpresa,
                    ListaDeIdDepartamento = filtros.Departamentos.ToList(),
                    ListaDeIdUnidade = filtros.Unidades.ToList(),
                    Situacao = filtros.StatusDosUsuarios
                },
            };
        }

        /// <summary>
        /// Returns the cost for a class, calling the cost service only on the first request for
        /// that id. A stored null counts as present, because the check is ContainsKey rather than a
        /// null test.
        /// </summary>
        private DespesaTurmaDTO ObtenhaCustoPorPessoaDaTurma(int idTurma)
        {
            if (_dicionarioCustoPorTurma.ContainsKey(idTurma))
                return _dicionarioCustoPorTurma[idTurma];
            
            var custoDaTurma = _servicoDespesaTurma.ObtenhaCustoPorTurmaEMoedaUtilizada(idTurma);

            // The result is stored before it is returned, so the next row with the same class id
            // is served from the cache.
            _dicionarioCustoPorTurma[idTurma] = custoDaTurma;
            return custoDaTurma;
        }
    }
}
