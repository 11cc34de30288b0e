/*
 * Builds an Excel report of users, their real leaders and temporary leader delegations, filling a
 * template workbook loaded through ExcelReport.GenerateReport. Exportar picks the report language,
 * narrows the company filter to what the logged-in user may see, then fetches and consolidates
 * repository rows into one line per user or per distinct delegation. Before the header and rows
 * are written, department-level columns are inserted into the template, sized from the
 * consolidated data. The field _idiomaCorrente is shared by every helper, so each helper reads the
 * language set at the start of Exportar.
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
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Configuracoes = br.ixvanor.produto.core.dominio.Core.Infra.Configuracoes;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarDelegacao : IExportarDelegacao
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioUsuariosLideres _repositorioUsuariosLideres;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        /// <summary>
        /// Mutable on purpose: the constructor gives it a default and Exportar overwrites it on
        /// each call. The consolidation, resource lookups and the responsible-organ cache all read
        /// it, so it must be set before the workbook callback runs.
        /// </summary>
        private IIdioma _idiomaCorrente;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        /// <summary>
        /// All collaborators come in through the constructor. Only the language default is computed
        /// here, from the idiom repository, so building the service already queries that repository
        /// once.
        /// </summary>
        public ServicoExportarDelegacao(IRepositorioGlobalizationResources repositorioGlobalizationResources, IRepositorioIdioma repositorioIdioma, IRepositorioUsuariosLideres repositorioUsuariosLideres, IRepositorioUsuario repositorioUsuario, IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioIdioma = repositorioIdioma;
            _repositorioUsuariosLideres = repositorioUsuariosLideres;
            _repositorioUsuario = repositorioUsuario;
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        /// <summary>
        /// Produces the workbook bytes. The steps run in this order: language, logo, template path
        /// and company restriction first, then inside the callback column insertion, header and
        /// listing. The filtros argument is modified in place when the logged-in user has a company
        /// restriction.
        /// </summary>
        public byte[] Exportar(FiltrosRelatorioDelegacaoDTO filtros, int idUsuarioLogado, int idIdioma)
        {
            // An unknown idIdioma falls back to the first language the repository lists, so
            // resource lookups still have a culture.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();
            // The theme name comes from the company of the user's position; with no position the
            // null-conditional gives null and the logo service is asked with a null theme.
            var nomeTema = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.Site);
            // The template path from configuration is resolved against the process's current
            // directory when it is relative.
            var caminhoTemplate = Path.GetFullPath(Configuracoes.TemplateExportarUsuariosDelegacao);
            // A restriction exists only when the repository returns at least one company id for
            // the user. An empty list means no restriction, and the filter is left as the caller
            // sent it.
            if (VerificarSeUsuarioLogadoPossuiRestricaoDeEmpresa(idUsuarioLogado))
            {
                var idEmpresasQueUsuarioPodeConsultar = ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(idUsuarioLogado);

                if (filtros.IdsEmpresas.Any())
                {
                    // Keeps only requested companies the user may see. Example: requested {1, 2,
                    // 5} and allowed {2, 3} give {2}; with no overlap the filter becomes empty.
                    filtros.IdsEmpresas = filtros.IdsEmpresas.Intersect(idEmpresasQueUsuarioPodeConsultar);
                }
                else
                {
                    // With no companies requested, a restricted user is limited to every company
                    // they may see rather than left unfiltered.
                    filtros.IdsEmpresas = idEmpresasQueUsuarioPodeConsultar;
                }
            }

            // The lambda receives the template workbook; whatever it writes to the sheet ends up
            // in the returned byte array.
            return ExcelReport.GenerateReport(caminhoTemplate, workbook =>
            {
                // Running count of level columns already inserted. Each insertion shifts the fixed
                // columns to its right, so later blocks must start further right by this amount.
                var contarColunasAdicionadas = 0;
                // EPPlus worksheet indexes here start at 1 (the default for older EPPlus
                // versions), so this is the first sheet of the template.
                var planilha = workbook.Worksheets[1];
                // Consolidation runs inside the callback and reads the filter as adjusted above.
                var usuarios = ObterUsuariosConsolidados(filtros);

                // The number of level columns is taken from the first user that has any levels.
                // Other users are padded or truncated to that width in PreencherListagem.
                if (usuarios.Any(x => x.DepartamentoNiveisUsuario.Any()))
                {
                    // Column 10 follows the nine fixed user columns written by PreencherListagem:
                    // document, registration, name, company, cost centre, level, role, unit and
                    // responsible organ.
                    AdicionarColunasDepartamentoNivel(planilha, usuarios.First(x => x.DepartamentoNiveisUsuario.Any()).DepartamentoNiveisUsuario, 10, "#C65911");
                    contarColunasAdicionadas += usuarios.First(x => x.DepartamentoNiveisUsuario.Any()).DepartamentoNiveisUsuario.Count();
                }

                if (usuarios.Any(x => x.DepartamentoNiveisLiderReal.Any()))
                {
                    // The real-leader level block follows eight fixed leader columns, so it starts
                    // at column 18 plus the user levels already inserted. Example: 3 user levels
                    // give a start at column 21.
                    AdicionarColunasDepartamentoNivel(planilha, usuarios.First(x => x.DepartamentoNiveisLiderReal.Any()).DepartamentoNiveisLiderReal, 18 + contarColunasAdicionadas, "#203764");
                    contarColunasAdicionadas += usuarios.First(x => x.DepartamentoNiveisLiderReal.Any()).DepartamentoNiveisLiderReal.Count();
                }

                // The temporary-leader block follows eight more fixed columns, starting at 26 plus
                // both earlier counts. Example: 3 user and 2 leader levels give column 31. No
                // count is added afterwards because nothing is inserted after this block.
                if (usuarios.Any(x => x.DepartamentoNiveisLiderTemp != null && x.DepartamentoNiveisLiderTemp.Any()))
                {
                    var usuario = usuarios.FirstOrDefault(x => x.DepartamentoNiveisLiderTemp != null && x.DepartamentoNiveisLiderTemp.Any());
                    AdicionarColunasDepartamentoNivel(planilha,
                        usuario.DepartamentoNiveisLiderTemp,
                        26 + contarColunasAdicionadas,
                        "#333F4F");
                }

                // Header and listing run after all insertions, because PreencherListagem sizes its
                // table from the sheet's final width.
                PreencherCabecalho(planilha, logoCliente);
                PreencherListagem(planilha, usuarios);
            });
        }

        /// <summary>
        /// Inserts contarNiveis blank columns at startColumn and styles rows 3 and 4 of them as a
        /// coloured header block. Row 4 gets one label per level, read from resources dep_nivel_0,
        /// dep_nivel_1 and so on; the index restarts at 0 for each block.
        /// </summary>
        private void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, string[] departamentoNiveis, int startColumn, string corRgb)
        {
            var contarNiveis = departamentoNiveis.Count();
            // Inserting shifts the template's existing columns from startColumn onward to the
            // right by contarNiveis.
            worksheet.InsertColumn(startColumn, contarNiveis);

            // corRgb is an HTML colour string such as "#C65911", converted to a System.Drawing
            // colour for the fill.
            var cor = System.Drawing.ColorTranslator.FromHtml(corRgb);

            // The range spans rows 3 to 4 and columns startColumn to startColumn + contarNiveis -
            // 1. Example: start 10 with 3 levels covers columns 10 to 12.
            worksheet.Cells[3, startColumn, 4, startColumn + contarNiveis - 1].Style.Font.Bold = true;
            worksheet.Cells[3, startColumn, 4, startColumn + contarNiveis - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, startColumn, 4, startColumn + contarNiveis - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, startColumn, 4, startColumn + contarNiveis - 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[3, startColumn, 4, startColumn + contarNiveis - 1].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[3, startColumn, 4, startColumn + contarNiveis - 1].Style.Border.Top.Color.SetColor(System.Drawing.Color.Black);
            worksheet.Cells[3, startColumn, 4, startColumn + contarNiveis - 1].Style.Fill.BackgroundColor.SetColor(cor);
            worksheet.Cells[3, startColumn, 4, startColumn + contarNiveis - 1].Style.Font.Color.SetColor(System.Drawing.Color.White);

            var colunaAtual = startColumn;
            var indiceNivel = 0;

            // Walks each inserted column once, putting a border around both header cells and
            // writing the upper-cased level label into row 4.
            while (colunaAtual < startColumn + contarNiveis)
            {
                worksheet.Cells[3, colunaAtual].Style.Border.BorderAround(ExcelBorderStyle.Thin, System.Drawing.Color.Black);
                worksheet.Cells[4, colunaAtual].Style.Border.BorderAround(ExcelBorderStyle.Thin, System.Drawing.Color.Black);
                worksheet.SetValue(4, colunaAtual, ObterResource($"dep_nivel_{indiceNivel}").ToUpper());
                colunaAtual++;
                indiceNivel++;
            }
        }

        /// <summary>
        /// Turns raw repository rows into report lines. Rows are grouped by user; each group yields
        /// one line per distinct temporary delegation, or a single line when it has none. The
        /// result is ordered by user name.
        /// </summary>
        private IEnumerable<UsuarioRelatorioDelegacao> ObterUsuariosConsolidados(FiltrosRelatorioDelegacaoDTO filtros)
        {
            var consulta = _repositorioUsuariosLideres.ObterRelatorioDelegacaoDeLideres(_idiomaCorrente.Id,
                filtros.IdsEmpresas,
                filtros.Inicio,
                filtros.Fim,
                filtros.UsuarioStatus,
                filtros.ModulosSistemas);

            // One user can appear in several rows: one per company language, per leader and per
            // delegated module.
            var usuariosAgrupados = consulta.GroupBy(c => c.IdUsuario);

            var usuarios = new List<UsuarioRelatorioDelegacao>();
            foreach (var usuario in usuariosAgrupados)
            {
                // Fallback language is the lowest non-null company language id among the user's
                // rows, or null when none of them has one (a company without a language).
                var idIdiomaMinimo = usuario.Where(c => c.IdIdiomaEmpresaUsuario != null).OrderBy(c => c.IdIdiomaEmpresaUsuario).FirstOrDefault()?.IdIdiomaEmpresaUsuario;

                // Identity fields (id, document, registration, name) come from the first row of
                // the group, whichever language it carries.
                var primeiroRegistro = usuario.First();
                // Prefers the row whose user company matches the report language, and otherwise
                // the row in the fallback language. Example: current language 1 with rows in
                // languages 2 and 3 picks the row in language 2. When every language id is null,
                // the fallback compares with null and can match a row with no language.
                var registroCorrente = usuario.FirstOrDefault(c => c.IdIdiomaEmpresaUsuario == _idiomaCorrente.Id)
                    ?? usuario.FirstOrDefault(c => c.IdIdiomaEmpresaUsuario == idIdiomaMinimo);

                // The real leader's identity comes from the first row naming one; with none, the
                // leader columns are left empty.
                var registroLider = usuario.FirstOrDefault(c => !String.IsNullOrEmpty(c.NomeLiderReal));
                // Leader company details are chosen by the leader company's language, using the
                // same current-then-fallback order. The fallback id is still the one computed from
                // the user's rows.
                var registroLiderCorrente = usuario.FirstOrDefault(c => c.IdIdiomaEmpresaLiderReal == _idiomaCorrente.Id)
                    ?? usuario.FirstOrDefault(c => c.IdIdiomaEmpresaLiderReal == idIdiomaMinimo);

                // Delegations are keyed by leader name and period. The same leader with two
                // different periods gives two lines. A row without a start or end date is no
                // delegation to list.
                var registrosTemporarios = usuario.Where(c => !String.IsNullOrEmpty(c.NomeLiderTemp) && c.InicioDelegacao != null && c.FimDelegacao != null)
                    .GroupBy(c => new
                    {
                        c.NomeLiderTemp,
                        c.InicioDelegacao,
                        c.FimDelegacao
                    })
                    .ToDictionary(c => c.Key, c => c);

                var dto = new UsuarioRelatorioDelegacao();
                dto.IdUsuario = primeiroRegistro.IdUsuario;
                dto.DocumentoUsuario = primeiroRegistro.DocumentoUsuario;
                dto.MatriculaUsuario = primeiroRegistro.MatriculaUsuario;
                dto.NomeUsuario = primeiroRegistro.NomeUsuario;
                dto.EmpresaUsuario = registroCorrente == null ? String.Empty : registroCorrente.EmpresaUsuario;
                dto.CentroCustoUsuario = registroCorrente == null ? String.Empty : registroCorrente.CentroCustoUsuario;
                dto.DiretoriaUsuario = registroCorrente == null ? String.Empty : registroCorrente.DiretoriaUsuario;
                dto.DepartamentoUsuario = registroCorrente == null ? String.Empty : registroCorrente.DepartamentoUsuario;
                dto.NivelUsuario = registroCorrente == null ? String.Empty : registroCorrente.NivelUsuario;
                dto.CargoUsuario = registroCorrente == null ? String.Empty : registroCorrente.CargoUsuario;
                dto.UnidadeUsuario = registroCorrente == null ? String.Empty : registroCorrente.UnidadeUsuario;
                // Levels arrive as one pipe-separated string. Segments equal to "null" in any
                // letter case are dropped, so "A|null|B" becomes ["A", "B"] and the later levels
                // move left by one position.
                dto.DepartamentoNiveisUsuario = registroCorrente == null ? new string[0]
                    : (registroCorrente.DepartamentoNiveisUsuario == null ? new string[0] : registroCorrente.DepartamentoNiveisUsuario.Split(new[] { '|' }).Where(nivel => !nivel.ToUpper().Equals("NULL")).ToArray());
                dto.DocumentoLiderReal = registroLider == null ? String.Empty : registroLider.DocumentoLiderReal;
                dto.MatriculaLiderReal = registroLider == null ? String.Empty : registroLider.MatriculaLiderReal;
                dto.NomeLiderReal = registroLider == null ? String.Empty : registroLider.NomeLiderReal;
                dto.EmpresaLiderReal = registroLiderCorrente == null ? String.Empty : registroLiderCorrente.EmpresaLiderReal;
                dto.CentroCustoLiderReal = registroLiderCorrente == null ? String.Empty : registroLiderCorrente.CentroCustoLiderReal;
                dto.DiretoriaLiderReal = registroLiderCorrente == null ? String.Empty : registroLiderCorrente.DiretoriaLiderReal;
                dto.DepartamentoLiderReal = registroLiderCorrente == null ? String.Empty : registroLiderCorrente.DepartamentoLiderReal;
                dto.NivelLiderReal = registroLiderCorrente == null ? String.Empty : registroLiderCorrente.NivelLiderReal;
                dto.CargoLiderReal = registroLiderCorrente == null ? String.Empty : registroLiderCorrente.CargoLiderReal;
                dto.UnidadeLiderReal = registroLiderCorrente == null ? String.Empty : registroLiderCorrente.UnidadeLiderReal;
                dto.DepartamentoNiveisLiderReal = registroLiderCorrente == null ? new string[0]
                    : (registroLiderCorrente.DepartamentoNiveisLiderReal == null ? new string[0] : registroLiderCorrente.DepartamentoNiveisLiderReal.Split(new[] { '|' }).Where(nivel => !nivel.ToUpper().Equals("NULL")).ToArray());

                // When a user has delegations, only the copies are added and dto itself is never
                // listed.
                if (registrosTemporarios.Any())
                {
                    foreach (var temp in registrosTemporarios)
                    {
                        // Re-collects every row of this delegation key, since the grouped value
                        // itself is not used. The same name, start and end checks keep the rows in
                        // step with the key.
                        var registrosTemporarioUnico = usuario.Where(c => !String.IsNullOrEmpty(c.NomeLiderTemp) && c.InicioDelegacao != null && c.FimDelegacao != null
                                                                       && c.NomeLiderTemp.Equals(temp.Key.NomeLiderTemp)
                                                                       && c.InicioDelegacao == temp.Key.InicioDelegacao && c.FimDelegacao == temp.Key.FimDelegacao).ToArray();
                        var registroTemp = registrosTemporarioUnico.First();
                        // Chooses the temporary leader's company row by comparing
                        // IdIdiomaEmpresaLiderReal with the current language, then with the
                        // fallback id.
                        var registroTempCorrente = registrosTemporarioUnico.FirstOrDefault(c => c.IdIdiomaEmpresaLiderReal == _idiomaCorrente.Id)
                    ?? registrosTemporarioUnico.FirstOrDefault(c => c.IdIdiomaEmpresaLiderReal == idIdiomaMinimo);

                        // A delegation can span several rows, one per module. Null modules are
                        // skipped and repeats removed, so each module appears once.
                        var modulos = registrosTemporarioUnico.Where(c => c.ModuloSistema != null).Select(c => (LiderModulo)c.ModuloSistema).Distinct().ToArray();

                        // A shallow copy: user and real-leader fields, arrays included, are shared
                        // with dto, while the temporary-leader fields are then set on the copy
                        // alone.
                        var copia = dto.CriarCopia();
                        copia.DocumentoLiderTemp = registroTemp.DocumentoLiderTemp;
                        copia.MatriculaLiderTemp = registroTemp.MatriculaLiderTemp;
                        copia.NomeLiderTemp = registroTemp.NomeLiderTemp;
                        copia.EmpresaLiderTemp = registroTempCorrente == null ? String.Empty : registroTempCorrente.EmpresaLiderTemp;
                        copia.CentroCustoLiderTemp = registroTempCorrente == null ? String.Empty : registroTempCorrente.CentroCustoLiderRealTemp;
                        copia.DiretoriaLiderTemp = registroTempCorrente == null ? String.Empty : registroTempCorrente.DiretoriaLiderTemp;
                        copia.DepartamentoLiderTemp = registroTempCorrente == null ? String.Empty : registroTempCorrente.DepartamentoLiderTemp;
                        copia.NivelLiderTemp = registroTempCorrente == null ? String.Empty : registroTempCorrente.NivelLiderTemp;
                        copia.CargoLiderTemp = registroTempCorrente == null ? String.Empty : registroTempCorrente.CargoLiderTemp;
                        copia.UnidadeLiderTemp = registroTempCorrente == null ? String.Empty : registroTempCorrente.UnidadeLiderTemp;
                        copia.DepartamentoNiveisLiderTemp = registroTempCorrente == null ? new string[0]
                            : (registroTempCorrente.DepartamentoNiveisLiderTemp == null ? new string[0] : registroTempCorrente.DepartamentoNiveisLiderTemp.Split(new[] { '|' }).Where(nivel => !nivel.ToUpper().Equals("NULL")).ToArray());
                        copia.ModulosSistema = modulos;
                        // Every row here already has both dates and they are part of the key, so
                        // taking the last one gives the key's own dates.
                        copia.InicioDelegacao = registrosTemporarioUnico.Last(c => c.InicioDelegacao != null).InicioDelegacao;
                        copia.FimDelegacao = registrosTemporarioUnico.Last(c => c.FimDelegacao != null).FimDelegacao;
                        // Dates are shown day-month-year with two-digit day and month, independent
                        // of the report language.
                        copia.StrInicioDelegacao = copia.InicioDelegacao.Value.ToString("dd-MM-yyyy");
                        copia.StrFimDelegacao = copia.FimDelegacao.Value.ToString("dd-MM-yyyy");
                        usuarios.Add(copia);
                    }
                }
                else
                {
                    // A user without any delegation still gets one line, with the temporary-leader
                    // fields left null and no modules.
                    usuarios.Add(dto);
                }
            }

            // Users are ordered by name only. Lines of the same user stay in the order the
            // dictionary enumerated them.
            return usuarios.OrderBy(c => c.NomeUsuario);
        }

        /// <summary>
        /// Writes the localised title and issue date into fixed template cells and places the
        /// client logo at the top left.
        /// </summary>
        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            worksheet.SetValue(ExportarUsuariosDelegacao.Titulo, ObterResource("delegacaoDeLideres").ToString());
            // The issue date uses the server's current culture short-date format, not the report
            // language.
            worksheet.SetValue(ExportarUsuariosDelegacao.DataRelatorio, String.Format("{0} {1}", ObterResource("relatorioEmitidoEm"), DateTime.Now.ToShortDateString()));
            // The logo is passed to the Redimensionar extension with a 255 by 88 target before
            // being placed.
            var logoProjetoRedimensionado = logoCliente.Redimensionar(255, 88);
            // SetPosition takes pixel offsets. The top is set so the image's vertical centre lands
            // 44 pixels down; an 88-pixel-high image starts at 0. The left offset is 1 pixel.
            worksheet.Drawings.AddPicture("logoCliente", logoProjetoRedimensionado).SetPosition(44 - (logoProjetoRedimensionado.Height / 2),1);
        }

        /// <summary>
        /// Builds one DataTable row per report line, in the same column order as the template after
        /// insertion, and loads it at the listing anchor without a header row.
        /// </summary>
        private void PreencherListagem(ExcelWorksheet worksheet, IEnumerable<UsuarioRelatorioDelegacao> dados)
        {
            // The width is read after the level columns were inserted, so the table has one column
            // per sheet column.
            var columnCount = worksheet.Dimension.End.Column;
            var tabela = new DataTable();

            for (var contadorColunas = 0; contadorColunas < columnCount; contadorColunas++)
            {
                // Column names are only placeholders; the values are loaded without headers.
                tabela.Columns.Add($"Coluna_{contadorColunas}");
            }

            // These counts repeat the rule used in Exportar (the first line that has levels
            // decides the width), so the padded row cells line up with the inserted header
            // columns.
            var contarNiveisUsuario = dados.Any(x => x.DepartamentoNiveisUsuario.Any()) ? dados.First(x => x.DepartamentoNiveisUsuario.Any()).DepartamentoNiveisUsuario.Count() : 0;
            var contarNiveisLider = dados.Any(x => x.DepartamentoNiveisLiderReal.Any()) ? dados.First(x => x.DepartamentoNiveisLiderReal.Any()).DepartamentoNiveisLiderReal.Count() : 0;
            var contarNiveisLiderTemporario = dados.Any(x => x.DepartamentoNiveisLiderTemp != null && x.DepartamentoNiveisLiderTemp.Any()) ? dados.First(x => x.DepartamentoNiveisLiderTemp != null && x.DepartamentoNiveisLiderTemp.Any()).DepartamentoNiveisLiderTemp.Count() : 0;

            // The cache is built once for every distinct user, so per-row lookups of the
            // responsible organ don't query again for each line.
            var idsUsuarios = dados.Select(item => item.IdUsuario).Distinct().ToList();
            var cacheOrgaoResponsavel = new CacheOrgaoResponsavel(_idiomaCorrente.Id, idsUsuarios);

            foreach (var u in dados)
            {
                var dadosUsuario = new List<object>();

                // These nine values fill the fixed user columns in front of the first level block.
                // Null or empty strings become String.Empty; the name is passed through as is.
                dadosUsuario.AddRange(new object[]
                {
                    !String.IsNullOrEmpty(u.DocumentoUsuario) ? u.DocumentoUsuario : String.Empty,
                    !String.IsNullOrEmpty(u.MatriculaUsuario) ? u.MatriculaUsuario : String.Empty,
                    u.NomeUsuario,
                    !String.IsNullOrEmpty(u.EmpresaUsuario) ? u.EmpresaUsuario : String.Empty,
                    !String.IsNullOrEmpty(u.CentroCustoUsuario) ? u.CentroCustoUsuario : String.Empty,
                    !String.IsNullOrEmpty(u.NivelUsuario) ? u.NivelUsuario : String.Empty,
                    !String.IsNullOrEmpty(u.CargoUsuario) ? u.CargoUsuario : String.Empty,
                    !String.IsNullOrEmpty(u.UnidadeUsuario) ? u.UnidadeUsuario : String.Empty,
                    cacheOrgaoResponsavel.ObtenhaOrgaoResponsavel(u.IdUsuario)
                });

                // Emits exactly contarNiveisUsuario cells. A shorter level array is padded with
                // empty strings, and levels past the width are not written.
                for (var indiceDepNivUsuario = 0; indiceDepNivUsuario < contarNiveisUsuario; indiceDepNivUsuario++)
                {
                    if (!u.DepartamentoNiveisUsuario.Any() || u.DepartamentoNiveisUsuario.Count() <= indiceDepNivUsuario)
                    {
                        dadosUsuario.Add("");
                    }
                    else
                    {
                        // A level equal to "null" is written as an empty cell.
                        if (u.DepartamentoNiveisUsuario[indiceDepNivUsuario] == "null")
                        {
                            dadosUsuario.Add("");
                        }
                        else
                        {
                            dadosUsuario.Add(u.DepartamentoNiveisUsuario[indiceDepNivUsuario]);
                        }
                    }
                }

                // The eight fixed real-leader columns that sit between the user level block and
                // the leader level block.
                dadosUsuario.AddRange(new object[]
                {
                    !String.IsNullOrEmpty(u.DocumentoLiderReal) ? u.DocumentoLiderReal : String.Empty,
                    !String.IsNullOrEmpty(u.MatriculaLiderReal) ? u.MatriculaLiderReal : String.Empty,
                    !String.IsNullOrEmpty(u.NomeLiderReal) ? u.NomeLiderReal : String.Empty,
                    !String.IsNullOrEmpty(u.EmpresaLiderReal) ? u.EmpresaLiderReal : String.Empty,
                    !String.IsNullOrEmpty(u.CentroCustoLiderReal) ? u.CentroCustoLiderReal : String.Empty,
                    !String.IsNullOrEmpty(u.NivelLiderReal) ? u.NivelLiderReal : String.Empty,
                    !String.IsNullOrEmpty(u.CargoLiderReal) ? u.CargoLiderReal : String.Empty,
                    !String.IsNullOrEmpty(u.UnidadeLiderReal) ? u.UnidadeLiderReal : String.Empty
                });

                // Same padding rule for the real-leader levels, against contarNiveisLider.
                for (var indiceDepNivLiderReal = 0; indiceDepNivLiderReal < contarNiveisLider; indiceDepNivLiderReal++)
                {
                    if (!u.DepartamentoNiveisLiderReal.Any() || u.DepartamentoNiveisLiderReal.Count() <= indiceDepNivLiderReal)
                    {
                        dadosUsuario.Add("");
                    }
                    else
                    {
                        if (u.DepartamentoNiveisLiderReal[indiceDepNivLiderReal] == "null")
                        {
                            dadosUsuario.Add("");
                        }
                        else
                        {
                            dadosUsuario.Add(u.DepartamentoNiveisLiderReal[indiceDepNivLiderReal]);
                        }

                    }
                }

                // The eight fixed temporary-leader columns. On lines without a delegation these
                // fields are null and come out empty.
                dadosUsuario.AddRange(new object[]
                {
                    !String.IsNullOrEmpty(u.DocumentoLiderTemp) ? u.DocumentoLiderTemp : String.Empty,
                    !String.IsNullOrEmpty(u.MatriculaLiderTemp) ? u.MatriculaLiderTemp : String.Empty,
                    !String.IsNullOrEmpty(u.NomeLiderTemp) ? u.NomeLiderTemp : String.Empty,
                    !String.IsNullOrEmpty(u.EmpresaLiderTemp) ? u.EmpresaLiderTemp : String.Empty,
                    !String.IsNullOrEmpty(u.CentroCustoLiderTemp) ? u.CentroCustoLiderTemp : String.Empty,
                    !String.IsNullOrEmpty(u.NivelLiderTemp) ? u.NivelLiderTemp : String.Empty,
                    !String.IsNullOrEmpty(u.CargoLiderTemp) ? u.CargoLiderTemp : String.Empty,
                    !String.IsNullOrEmpty(u.UnidadeLiderTemp) ? u.UnidadeLiderTemp : String.Empty
                });

                // Here a null level array counts as no levels, because lines without a delegation
                // never set DepartamentoNiveisLiderTemp.
                for (var indiceDepNivLiderTemporario = 0; indiceDepNivLiderTemporario < contarNiveisLiderTemporario; indiceDepNivLiderTemporario++)
                {
                    if (u.DepartamentoNiveisLiderTemp == null || !u.DepartamentoNiveisLiderTemp.Any() || u.DepartamentoNiveisLiderTemp.Count() <= indiceDepNivLiderTemporario)
                    {
                        dadosUsuario.Add("");
                    }
                    else
                    {
                        if (u.DepartamentoNiveisLiderTemp[indiceDepNivLiderTemporario] == "null")
                        {
                            dadosUsuario.Add("");
                        }
                        else
                        {
                            dadosUsuario.Add(u.DepartamentoNiveisLiderTemp[indiceDepNivLiderTemporario]);
                        }

                    }
                }

                // Seven module flag columns in template order, followed by the delegation start
                // and end. The dates are written as the preformatted strings, or left empty when
                // there is no delegation.
                dadosUsuario.AddRange(new object[]
                {
                    VerificarModuloSistema(u, LiderModulo.FormacaoApp),
                    VerificarModuloSistema(u, LiderModulo.EspecializeApp),
                    VerificarModuloSistema(u, LiderModulo.PlanejamentoDesempenhoApp),
                    VerificarModuloSistema(u, LiderModulo.Feedback360Web),
                    VerificarModuloSistema(u, LiderModulo.FormacaoWeb),
                    VerificarModuloSistema(u, LiderModulo.PlanejamentoDesempenhoWeb),
                    VerificarModuloSistema(u, LiderModulo.EspecializeWeb),
                    u.InicioDelegacao.HasValue ? u.StrInicioDelegacao : String.Empty,
                    u.FimDelegacao.HasValue ? u.StrFimDelegacao : String.Empty
                });

                // Each row's values are matched to the table's columns by position.
                tabela.Rows.Add(dadosUsuario.ToArray());
            }

            // With no data, one empty row is added, so the table loaded into the sheet has one
            // blank line.
            if (!dados.Any())
            {
                tabela.Rows.Add();
            }

            // Loading starts at cell A5, and each row fills the columns to its right.
            worksheet.Cells[ExportarUsuariosDelegacao.Listagem].LoadFromDataTable(tabela, false);
        }

        /// <summary>
        /// A user is restricted when the repository returns any restricted company id for them.
        /// </summary>
        private bool VerificarSeUsuarioLogadoPossuiRestricaoDeEmpresa(int idUsuarioLogado)
        {
            return ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(idUsuarioLogado).Any();
        }

        /// <summary>
        /// Each call queries the repository again, so Exportar asks for the same list twice when
        /// the user is restricted.
        /// </summary>
        private IEnumerable<int> ObterIdsDasEmpresasQueUsuarioLogadoPodeVer(int idUsuarioLogado)
        {
            return _repositorioUsuario.ObterIdsDasEmpresasRestritasDoUsuario(idUsuarioLogado);
        }

        /// <summary>
        /// Returns "X" when the line's modules cover the requested module, and an empty string
        /// otherwise. A line with no modules never gets an "X".
        /// </summary>
        private string VerificarModuloSistema(UsuarioRelatorioDelegacao dado, LiderModulo modulo)
        {
            // A module counts as present when it shares a flag bit with any listed module, or the
            // requested module includes the Geral bit, or the list contains Geral itself.
            return dado.ModulosSistema.Any() && dado.ModulosSistema.Any(m => (modulo & m) > 0 || (modulo & LiderModulo.Geral) > 0 || (m == LiderModulo.Geral)) ? "X" : String.Empty;
        }

        /// <summary>
        /// Looks a resource up by name and the current language's abbreviation, and returns its
        /// text.
        /// </summary>
        private string ObterResource(string resourceName)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        /// <summary>
        /// One report line: the user, their real leader and at most one temporary delegation.
        /// </summary>
        private class UsuarioRelatorioDelegacao
        {
            public UsuarioRelatorioDelegacao()
            {
                // Starts with an empty module list so VerificarModuloSistema can call Any on lines
                // that never had modules set.
                ModulosSistema = new LiderModulo[0];
            }

            public int IdUsuario { get; set; }
            public string DocumentoUsuario { get; set; }
            public string MatriculaUsuario { get; set; }
            public string NomeUsuario { get; set; }
            public string EmpresaUsuario { get; set; }
            public string CentroCustoUsuario { get; set; }
            public string DiretoriaUsuario { get; set; }
            public string DepartamentoUsuario { get; set; }
            public string NivelUsuario { get; set; }
            public string CargoUsuario { get; set; }
            public string UnidadeUsuario { get; set; }
            public string[] DepartamentoNiveisUsuario { get; set; }
            public string DocumentoLiderReal { get; set; }
            public string MatriculaLiderReal { get; set; }
            public string NomeLiderReal { get; set; }
            public string EmpresaLiderReal { get; set; }
            public string CentroCustoLiderReal { get; set; }
            public string DiretoriaLiderReal { get; set; }
            public string DepartamentoLiderReal { get; set; }
            public string NivelLiderReal { get; set; }
            public string CargoLiderReal { get; set; }
            public string UnidadeLiderReal { get; set; }
            public string[] DepartamentoNiveisLiderReal { get; set; }
            public string DocumentoLiderTemp { get; set; }
            public string MatriculaLiderTemp { get; set; }
            public string NomeLiderTemp { get; set; }
            public string EmpresaLiderTemp { get; set; }
            public string CentroCustoLiderTemp { get; set; }
            public string DiretoriaLiderTemp { get; set; }
            public string DepartamentoLiderTemp { get; set; }
            public string NivelLiderTemp { get; set; }
            public string CargoLiderTemp { get; set; }
            public string UnidadeLiderTemp { get; set; }
            public string[] DepartamentoNiveisLiderTemp { get; set; }
            /// <summary>
            /// Filled only on delegation copies. Otherwise it keeps the empty array from the
            /// constructor.
            /// </summary>
            public IEnumerable<LiderModulo> ModulosSistema { get; set; }
            public DateTime? InicioDelegacao { get; set; }
            public DateTime? FimDelegacao { get; set; }
            public string StrInicioDelegacao { get; set; }
            public string StrFimDelegacao { get; set; }

            /// <summary>
            /// MemberwiseClone copies field values, so reference-type members such as the level
            /// arrays and the module list point to the same objects as the source.
            /// </summary>
            public UsuarioRelatorioDelegacao CriarCopia()
            {
                return (UsuarioRelatorioDelegacao)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// Fixed cell addresses in the template that the header and listing write to.
        /// </summary>
        private class ExportarUsuariosDelegacao
        {
            public const String DataRelatorio = "I1";
            public const String Titulo = "C1";
            /// <summary>
            /// Top-left cell of the listing. Rows 3 and 4 above it hold the column headers,
            /// including the inserted level labels.
            /// </summary>
            public const String Listagem = "A5";
        }
    }
}
