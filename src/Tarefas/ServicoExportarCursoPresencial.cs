/*
 * Turns course report records into Excel workbooks. The public Exportar picks one of three
 * template views by name; a private Exportar overload instead builds a workbook from scratch with
 * ExportadorExcel, one sheet per course plus a certificates sheet. In the template views each
 * sheet takes the same path: ObterDados methods load the records that pass the filters, with user
 * records kept only for users the logged-in manager may see; an ObterAba method groups them in
 * memory into rows; and a Preencher method writes them from A5 after PreencherCabecalho translates
 * the header. Each call of the public Exportar resets _idiomaCorrente, which ObterResource and
 * every language fallback read.
 */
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
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Style.XmlAccess;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS;
using br.ixvanor.produto.core.dominio.Core;
using br.ixvanor.produto.lms.dominio.DTO;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using System.Data.OleDb;
using System.Data.SqlClient;
using Castle.Core.Internal;
using Castle.Windsor;
using Castle.Windsor.Installer;
using OfficeOpenXml.ConditionalFormatting;
using br.ixvanor.produto.lms.persistencia;
using System.Security.Cryptography;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.geradorderelatorios.Tarefas;
using br.ixvanor.produto.core.aplicacao;
using static br.ixvanor.produto.core.dominio.Core.Extensions.CargaHorariaExtensions;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : Interfaces.IExportarCursoPresencial
    {
        #region Construtor

        /// <summary>
        /// The eight collaborators are assigned once in the constructor and, being readonly, never
        /// replaced. The repositories supply the report records that the ObterDados methods read,
        /// and the user service narrows the user-level records to the people the logged-in manager
        /// may see.
        /// </summary>
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        /// <summary>
        /// Course-level records, read by the two ObterDadosDosCursos methods. Those methods also
        /// query this repository again inside their own filter, so each candidate record is checked
        /// against the other records of its course.
        /// </summary>
        private readonly IRepositorioRelatorioCursoPresencialCursos _repositorioRelatorioCursoPresencialCursos;
        /// <summary>
        /// User-level records, possibly several per user and course. Every ObterDadosDosUsuarios
        /// method reads them through ObterTodosLazy and pairs them with the visible users by
        /// IdUsuario.
        /// </summary>
        private readonly IRepositorioRelatorioCursoPresencialUsuarios _repositorioRelatorioCursoPresencialUsuarios;
        private readonly IRepositorioMatriculaCursoPresencial _repositorioMatriculaCursoPresencial;
        /// <summary>
        /// Gives the query of users the logged-in manager may see for the given filters. The
        /// user-level queries pair it with the records and keep only the pairs whose ids match, so
        /// user-level records of anyone outside it never reach the template sheets.
        /// </summary>
        private readonly IServicoUsuariosQueOUsuarioPodeVerLms _servicoUsuariosQueOUsuarioPodeVerLms;

        /// <summary>
        /// Besides storing the dependencies, the constructor picks a starting language, so
        /// ObterResource has one even before any Exportar call. The public Exportar then replaces
        /// it with the requested language on every call.
        /// </summary>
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

            // Takes the first language that ObterTodos returns. ObterIdiomaCorrente is asked only
            // when that first element is itself null. An empty language list makes First throw, so
            // construction needs at least one language.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// Language used for every resource lookup and for choosing which language's record
        /// supplies titles and names. It is reassigned at the start of each public Exportar call,
        /// and the ObterAba methods copy it into a local that their lambdas capture.
        /// </summary>
        private IIdioma _idiomaCorrente;
        /// <summary>
        /// Template rows 3 and 4 hold the header captions. PreencherCabecalho translates each
        /// non-empty cell in these rows, and AdicionarColunasDepartamentoNivel styles the same two
        /// rows for the columns it inserts.
        /// </summary>
        private readonly int[] HeaderRange = { 3, 4 };

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Entry point for the template reports. It resolves the language and the client logo,
        /// widens the end date to the end of its day, and dispatches on visao. Each branch returns
        /// the bytes that ExcelReport.GenerateReport produces after its callback fills the
        /// template. The filtros object is changed in place, so every query below sees the widened
        /// end date.
        /// </summary>
        public byte[] Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma)
        {
            // An id with no matching language falls back to the first language in the repository,
            // so the report is still produced, in that language.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            // The logged-in user decides which logo theme is used.
            var usuarioLogado = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado);
            // The theme comes from the company of that user's position. The null-conditional chain
            // turns a missing position or company into a null theme instead of an exception.
            var nomeTema = usuarioLogado.Posicao?.Empresa?.NomeTema;
            // With a theme, the logo folder is the client followed by the theme: client abc and
            // theme azul give abc/azul. Without a theme, only the client name is used.
            var clienteTema = string.IsNullOrEmpty(nomeTema)
              ? Configuracoes.Cliente
              : $"{Configuracoes.Cliente}/{nomeTema}";

            // Configuracoes.LogoCliente is formatted with that folder as its only argument, and
            // the result is resolved two directories above the current working directory. The logo
            // path therefore depends on the directory the process was started from.
            var logoCliente = Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), "..\\..\\", string.Format(Configuracoes.LogoCliente, clienteTema)));

            // Dates arrive as days. Moving the upper bound to 23:59:59 lets records stamped during
            // that last day pass the <= comparisons in every query, so a bound at midnight becomes
            // 23:59:59 of the same day.
            if (filtros.DataRealiazacaoAte.HasValue)
            {
                filtros.DataRealiazacaoAte = filtros.DataRealiazacaoAte.Value.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            // The view name is matched exactly, with case counting. Any other value, including
            // null, falls to the default branch and throws ArgumentOutOfRangeException.
            switch (visao)
            {
                case "Treinamentos":
                    // Single-sheet report with one row per course.
                    return ObtenhaRelatorioVisaoTreinamentos(filtros, logoCliente);

                case "Turmas":
                    // Single-sheet report with one row per class.
                    return ObtenhaRelatorioVisaoTurmas(filtros, logoCliente);

                case "Participacoes":
                    // The participations template holds three sheets, at positions 1, 2 and 3 of
                    // RelatorioCursoPresencial. All three are filled inside this one callback, so
                    // they end up in the same workbook.
                    return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateCursoPresencialParticipacoes), workbook =>
                    {
                        var worksheet = workbook.Worksheets[RelatorioCursoPresencial.AbaParticipacaoPresencial];

                        // Queried before the header is written, because the number of department
                        // levels decides how many columns to insert.
                        var participacoes = ObterAbaParticipacaoPresencial(filtros);

                        // The department-level columns go in at column 18 before
                        // PreencherCabecalho and PreencherAbaParticipacaoPresencial run. Both of
                        // those read worksheet.Dimension, so the header pass and the DataTable
                        // width include the new columns. The count comes from the first
                        // participation that has levels; other rows are padded to that count, and
                        // any extra levels are ignored.
                        if (participacoes.Any(x => x.DepartamentoNiveis.Any()))
                            AdicionarColunasDepartamentoNivel(worksheet, participacoes.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 18);

                        PreencherCabecalho(worksheet, logoCliente);
                        PreencherAbaParticipacaoPresencial(worksheet, participacoes);

                        // The online and consolidated sheets query the records again with the same
                        // filters, and each decides its own department columns.
                        PreencheAbaParticipacaoOnline(filtros, logoCliente, workbook);
                        PreencheAbaConsolidado(filtros, logoCliente, workbook);
                    });

                default:
                    throw new ArgumentOutOfRangeException(nameof(visao));
            }
        }

        /// <summary>
        /// Fills sheet 3 with one row per learner and course. Its department columns go in at
        /// column 15, right after the 14 values that PreencherAbaParticipacaoConsolidada writes
        /// before the levels.
        /// </summary>
        public void PreencheAbaConsolidado(FiltrosRelatorioCursosDTO filtros, string logoCliente, ExcelWorkbook workbook)
        {
            var worksheet = workbook.Worksheets[RelatorioCursoPresencial.AbaConsolidado];
            var consolidado = ObterAbaParticipacaoConsolidada(filtros);

            if (consolidado.Any(x => x.DepartamentoNiveis.Any()))
                AdicionarColunasDepartamentoNivel(worksheet, consolidado.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 15);

            // The header runs after the insertion, so its pass over rows 3 and 4 also covers the
            // inserted captions.
            PreencherCabecalho(worksheet, logoCliente);
            PreencherAbaParticipacaoConsolidada(worksheet, consolidado);
        }

        /// <summary>
        /// Fills sheet 2 with one row per learner and lesson that has video records. Its department
        /// columns are inserted at column 15.
        /// </summary>
        public void PreencheAbaParticipacaoOnline(FiltrosRelatorioCursosDTO filtros, string logoCliente, ExcelWorkbook workbook)
        {
            var worksheet = workbook.Worksheets[RelatorioCursoPresencial.AbaParticipacaoOnline];
            var participacoesOnline = ObterAbaParticipacaoOnline(filtros);

            if (participacoesOnline.Any(x => x.DepartamentoNiveis.Any()))
                AdicionarColunasDepartamentoNivel(worksheet, participacoesOnline.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 15);

            PreencherCabecalho(worksheet, logoCliente);
            PreencherAbaParticipacaoOnline(worksheet, participacoesOnline);
        }

        /// <summary>
        /// Builds the trainings workbook. logoCliente must point to a readable image, because
        /// PreencherCabecalho loads it from disk.
        /// </summary>
        public byte[] ObtenhaRelatorioVisaoTreinamentos(FiltrosRelatorioCursosDTO filtros, string logoCliente)
        {

            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateCursoPresencialTreinamentos), workbook =>
            {
                var worksheet = workbook.Worksheets[RelatorioCursoPresencial.AbaTreinamentos];

                var treinamentos = ObterAbaTreinamentos(filtros);

                PreencherCabecalho(worksheet, logoCliente);
                PreencherAbaTreinamentos(worksheet, treinamentos);

            });

        }

        /// <summary>
        /// Builds the classes workbook the same way: query first, then header, then rows from A5.
        /// </summary>
        public byte[] ObtenhaRelatorioVisaoTurmas(FiltrosRelatorioCursosDTO filtros, string logoCliente)
        {
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateCursoPresencialTurmas), workbook =>
            {
                var worksheet = workbook.Worksheets[RelatorioCursoPresencial.AbaTurmas];

                var turmas = ObterAbaTurmas(filtros);

                PreencherCabecalho(worksheet, logoCliente);
                PreencherAbaTurmas(worksheet, turmas);
            });
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Writes the translated title at B1 and the issue date at K1, places the logo, and
        /// replaces the captions in rows 3 and 4 with resource text. The date is DateTime.Now in
        /// the short date format of the current culture.
        /// </summary>
        private void PreencherCabecalho(ExcelWorksheet worksheet, string logoCliente)
        {

            worksheet.SetValue(RelatorioCursoPresencial.Titulo, ObterResource("relatorioTreinamentosPresencialRealizados"));
            worksheet.SetValue(RelatorioCursoPresencial.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            // Image.FromFile throws when the file is missing, so a wrong logo path fails the whole
            // export. Both images are disposed once AddPicture has run.
            using (var imagem = Image.FromFile(logoCliente))
            using (var resizedImage = imagem.Redimensionar(255, 88))
            {
                // Each call adds one picture named logoCliente to this sheet, so the
                // participations workbook gets one picture on each of its three sheets.
                var headlineLogo = worksheet.Drawings.AddPicture("logoCliente", resizedImage);
                // SetPosition takes a top offset and a left offset in pixels. Subtracting half the
                // height centres the picture on pixel 44: a picture 88 pixels high starts at 0,
                // and one 60 pixels high starts at 14. The left offset is 1.
                headlineLogo.SetPosition(44 - resizedImage.Height / 2, 1);
            }

            // Each cell of rows 3 and 4, from column 1 to the last used column, is read as text,
            // and empty cells are skipped. The text is camel-cased and passed through Resourcefy
            // to form a resource key, and the value found replaces the cell.
            HeaderRange.Each(row =>
            {
                Enumerable.Range(1, worksheet.Dimension.End.Column).Each(column =>
                {
                    var value = worksheet.Cells[row, column].GetValue<string>();
                    if (value.IsNotNullOrEmpty())
                    {
                        // A failed lookup is written to the console and the cell keeps its
                        // template text, so one missing resource does not stop the report.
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

        /// <summary>
        /// Makes room for department levels. It inserts count columns at startColumn, which shifts
        /// the template columns from there on to the right, then styles rows 3 and 4 of the new
        /// block and labels each column. For example, three levels at column 18 create columns 18
        /// to 20 and move the former column 18 to 21.
        /// </summary>
        private void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, string[] departamentoNiveis, int startColumn)
        {
            // Callers pass only a non-empty array, taken from the first row that has levels.
            var count = departamentoNiveis.Count();

            worksheet.InsertColumn(startColumn, count);

            var color = ColorTranslator.FromHtml("#E26B0A");

            // Last inserted column: 18 + 3 - 1 = 20 for three levels at column 18.
            var headerEndColumn = startColumn + count - 1;
            // Rows 3 and 4 of the new block get bold white text on a solid fill, centred, with a
            // thin outer border.
            var sectionCell = worksheet.Cells[3, startColumn, 4, headerEndColumn];
            sectionCell.Style.Font.Bold = true;
            sectionCell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            sectionCell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            sectionCell.Style.Fill.PatternType = ExcelFillStyle.Solid;
            sectionCell.Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
            sectionCell.Style.Fill.BackgroundColor.SetColor(color);
            sectionCell.Style.Font.Color.SetColor(Color.White);

            // Over the new columns, row 2 gets a medium top and bottom border and row 4 a medium
            // bottom border.
            var borderTop = worksheet.Cells[2, startColumn, 2, headerEndColumn].Style.Border.Top;
            borderTop.Style = ExcelBorderStyle.Medium;
            borderTop.Color.SetColor(Color.Black);

            var borderBottom = worksheet.Cells[2, startColumn, 2, headerEndColumn].Style.Border.Bottom;
            borderBottom.Style = ExcelBorderStyle.Medium;
            borderBottom.Color.SetColor(Color.Black);

            var borderBottom2 = worksheet.Cells[4, startColumn, 4, headerEndColumn].Style.Border.Bottom;
            borderBottom2.Style = ExcelBorderStyle.Medium;
            borderBottom2.Color.SetColor(Color.Black);

            // Each new column gets thin borders on rows 3 and 4. In row 4 it gets the resource
            // dep_nivel_0, dep_nivel_1 and so on, by position. The level names themselves appear
            // only in the data rows.
            var colIniciaDep = startColumn;
            var depnvl = 0;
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

        /// <summary>
        /// Looks up a resource by name in the current language's Sigla and returns its text. The
        /// same lookup supplies header captions and many cell values, so switching language changes
        /// both.
        /// </summary>
        private string ObterResource(string resourceName)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Course-level records that pass the audience, course, origin and date filters. An empty
        /// list or a null date means that filter is not applied. A record passes the audience
        /// filter when its HierarquiaConsolidadaDoCurso contains the Hierarquia of any selected
        /// audience.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialCursos> ObterDadosDosCursosAbaTreinamentos(FiltrosRelatorioCursosDTO filtros)
        {
            // Besides its own date, a record needs at least one record of the same course with
            // activity in the period. For the lower bound, that means an agenda date on or after
            // it, or any video creation date. For the upper bound, it means an agenda date or a
            // video creation date on or before it. A course that has video records therefore meets
            // the lower bound whatever their creation dates are.
            return _repositorioRelatorioCursoPresencialCursos.ObterTodosLazy()
                .Where(registro => (!filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy().Where(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id)).Select(publicoAlvo => publicoAlvo.Hierarquia).Any(x => registro.HierarquiaConsolidadaDoCurso.Contains(x)))
                     && (!filtros.Cursos.Any() || filtros.Cursos.Contains(registro.IdCurso))
                     && (!filtros.Origens.Any() || filtros.Origens.Contains(registro.IdOrigemDoCurso))
                     && (filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
                     && (filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                     && _repositorioRelatorioCursoPresencialCursos.ObterTodosLazy()
                         .Where(registro1 => registro1.IdCurso == registro.IdCurso)
                         .Any(x => (filtros.DataRealiazacaoDe == null
                                    || (x.DataDaAgenda != null && x.DataDaAgenda >= filtros.DataRealiazacaoDe || x.DataDeCriacaoDaVideoAula != null))
                                   && (filtros.DataRealiazacaoAte == null
                                    || (x.DataDaAgenda != null && x.DataDaAgenda <= filtros.DataRealiazacaoAte || x.DataDeCriacaoDaVideoAula != null && x.DataDeCriacaoDaVideoAula <= filtros.DataRealiazacaoAte))))
                .ToList();
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// One row per course for the trainings sheet: the course's data from its latest record in
        /// the period, and the counts of its learners, each learner counted once by his latest
        /// record in the course.
        /// </summary>
        private List<dynamic> ObterAbaTreinamentos(FiltrosRelatorioCursosDTO filtros)
        {
            // Captured by the lambdas below, so _idiomaCorrente is read only once here.
            IIdioma idiomaCorrente = _idiomaCorrente;
            // Course records are grouped by course, and learner records are indexed by course, so
            // each course row finds its learners without scanning the whole list.
            var cursos = ObterDadosDosCursosAbaTreinamentos(filtros).GroupBy(x => x.IdCurso).ToList();
            // A course with no learner records in the period is missing from the dictionary and
            // gets an empty list. That gives zero counts, NA averages and nao for the renewal
            // flags.
            var usuariosPorCurso = ObterDadosDosUsuariosAbaTreinamentos(filtros).GroupBy(x => x.IdCurso).ToDictionary(x => x.Key, x => x.ToList());
            // Read once, so every certificate count compares against the same day.
            var hoje = DateTime.Today;

            // One anonymous row per course. Type and workload come from the most recent course
            // record; title, categories, competences and origins come from a record in the current
            // language, or else from the group's first record. Learners are reduced to their
            // latest record, but the mandatory, video, absence and exemption tests look at all of
            // a learner's records. A learner with one mandatory record among voluntary ones counts
            // as mandatory and appears in no voluntary column. Classroom enrolment needs a latest
            // status other than NaoInscrito and at least one record with a class or agenda.
            return (from cursoGrupo in cursos
                    let ultimoRegistro = cursoGrupo.OrderByDescending(x => x.DataDoRegistro).First()
                    let registroNoIdioma = cursoGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? cursoGrupo.First()
                    let registrosDosUsuarios = usuariosPorCurso.ContainsKey(cursoGrupo.Key) ? usuariosPorCurso[cursoGrupo.Key] : new List<IRelatorioCursoPresencialUsuarios>()
                    let usuarios = registrosDosUsuarios.GroupBy(x => x.IdUsuario).Select(x => x.OrderByDescending(y => y.DataDoRegistro).First()).ToList()
                    let obrigatorio = (Func<IRelatorioCursoPresencialUsuarios, bool>)(x => registrosDosUsuarios.Any(y => y.IdUsuario == x.IdUsuario && y.Publico == CursoUsuarioPublico.Obrigatorio))
                    let inscritosVideo = usuarios.Where(x => registrosDosUsuarios.Any(y => y.IdUsuario == x.IdUsuario && y.IdVideoAula.HasValue)).ToList()
                    let treinadosVideo = inscritosVideo.Where(x => registrosDosUsuarios.Any(y => y.IdUsuario == x.IdUsuario && y.IdVideoAula.HasValue && y.StatusNaVideoAula == VideoAulaUsuarioStatus.Assistido)).ToList()
                    let inscritosPresencial = usuarios.Where(x => x.StatusNoCurso != CursoUsuarioStatus.NaoInscrito && registrosDosUsuarios.Any(y => y.IdUsuario == x.IdUsuario && (y.IdTurma.HasValue || y.IdAgenda.HasValue))).ToList()
                    let treinadosPresencial = inscritosPresencial.Where(x => x.StatusNoCurso == CursoUsuarioStatus.Concluido).ToList()
                    let ausentes = inscritosPresencial.Where(x => registrosDosUsuarios.Any(y => y.IdUsuario == x.IdUsuario && y.IdAgenda.HasValue && y.StatusNaAgenda == AgendaUsuarioStatus.FALTOU)).ToList()
                    let certificados = registrosDosUsuarios.Where(x => x.StatusNoCurso == CursoUsuarioStatus.Concluido).ToList()
                    let certificadosAtuais = certificados.Where(x => x.EhHistorico != true).ToList()
                    let categorias = registroNoIdioma.CategoriasCursoConcatenadas
                    let competencias = registroNoIdioma.CompetenciasCursoConcatenadas
                    let ultimoUsuario = registrosDosUsuarios.OrderByDescending(x => x.DataDoRegistro).FirstOrDefault()
                    select (dynamic)new
                    {
                        // Categories and competences that contain a comma lose their last two
                        // characters, so "Math, Law, " becomes "Math, Law". Certificate totals
                        // count records, not learners: a learner with three Concluido records adds
                        // 3 to QtdTotalCertificados and 1 to QtdUsuariosUnicos. Among the current
                        // records (EhHistorico not true), a null expiry counts as active. An
                        // expiry today or later counts as active before the renewal period opens
                        // and as renewal afterwards. An earlier expiry counts as expired. The
                        // renewal and expiry flags come from the most recent learner record of the
                        // course.
                        IdCurso = cursoGrupo.Key,
                        Titulo = registroNoIdioma.TituloDoCurso,
                        Instituicao = ultimoUsuario?.Instituicao,
                        CategoriasCurso = categorias != null ? (categorias.Contains(",") ? categorias.Substring(0, categorias.Length - 2) : categorias) : string.Empty,
                        CompetenciasCurso = competencias != null ? (competencias.Contains(",") ? competencias.Substring(0, competencias.Length - 2) : competencias) : string.Empty,
                        Origem = registroNoIdioma.OrigensConcatenadas,
                        Tipo = ultimoRegistro.TipoDoCurso == CursoPresencialTipo.Presencial ? ObterResource("cursoPresencial") : (ultimoRegistro.TipoDoCurso == CursoPresencialTipo.Hibrido ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar") : ObterResource("Webinar")),
                        CargaHoraria = ultimoRegistro.CargaHorariaDoCurso.ObterCargaHorariaNoFormatoHHmm(),
                        QuantidadeDeAulas = cursoGrupo.Where(x => x.TituloDaAula != null).Select(x => x.TituloDaAula).Distinct().Count(),
                        QuantidadeDeTurmas = cursoGrupo.Where(x => x.IdTurma.HasValue).Select(x => x.IdTurma).Distinct().Count(),
                        PublicoObrigatorioTotal = usuarios.Count(obrigatorio),
                        PublicoObrigatorioPendente = usuarios.Count(x => obrigatorio(x) && x.StatusNoCurso == CursoUsuarioStatus.NaoInscrito),
                        AlunosInscritosVideoTotal = inscritosVideo.Count,
                        AlunosInscritosVideoObrigatorio = inscritosVideo.Count(obrigatorio),
                        AlunosInscritosVideoVoluntario = inscritosVideo.Count(x => !obrigatorio(x)),
                        AlunosTreinadosVideoTotal = treinadosVideo.Count,
                        AlunosTreinadosVideoObrigatorio = treinadosVideo.Count(obrigatorio),
                        AlunosTreinadosVideoVoluntario = treinadosVideo.Count(x => !obrigatorio(x)),
                        AlunosInscritosPresencialTotal = inscritosPresencial.Count,
                        AlunosInscritosPresencialObrigatorio = inscritosPresencial.Count(obrigatorio),
                        AlunosInscritosPresencialVoluntario = inscritosPresencial.Count(x => !obrigatorio(x)),
                        AlunosInscritosPresencialPendente = inscritosPresencial.Count(x => x.StatusNoCurso == CursoUsuarioStatus.Pendente),
                        AlunosInscritosPresencialReprovado = inscritosPresencial.Count(x => x.StatusNoCurso == CursoUsuarioStatus.Reprovado),
                        AlunosInscritosPresencialDispensados = inscritosPresencial.Count(x => x.StatusNoCurso == CursoUsuarioStatus.Dispensado),
                        AlunosTreinadosPresencialTotal = treinadosPresencial.Count,
                        AlunosTreinadosPresencialObrigatorio = treinadosPresencial.Count(obrigatorio),
                        AlunosTreinadosPresencialVoluntario = treinadosPresencial.Count(x => !obrigatorio(x)),
                        AbsenteismoTotal = ausentes.Count,
                        AbsenteismoObrigatorio = ausentes.Count(obrigatorio),
                        AbsenteismoVoluntario = ausentes.Count(x => !obrigatorio(x)),
                        MediaAvaliacoesPre = usuarios.Any(x => x.MediaPreNoCurso.HasValue) ? usuarios.Where(x => x.MediaPreNoCurso.HasValue).Average(x => x.MediaPreNoCurso.Value).ToString("F2") : ObterResource("NA"),
                        MediaAvaliacoesPos = usuarios.Any(x => x.MediaPosNoCurso.HasValue) ? usuarios.Where(x => x.MediaPosNoCurso.HasValue).Average(x => x.MediaPosNoCurso.Value).ToString("F2") : ObterResource("NA"),
                        PesquisaDeReacao = usuarios.Count(x => x.StatusDasPesquisasNoCurso == PesquisasUsuarioStatus.Concluido).ToString(),
                        PossuiRenovacao = ultimoUsuario?.InicioPeriodoRenovacao != null ? ObterResource("sim") : ObterResource("nao"),
                        RealizacaoIlimitada = ultimoUsuario != null && ultimoUsuario.ExpiraEm == null ? ObterResource("sim") : ObterResource("nao"),
                        ExpiraEm = ultimoUsuario?.ExpiraEm?.ToString() ?? ObterResource("NA"),
                        InicioPeriodoRenovacao = ultimoUsuario?.InicioPeriodoRenovacao?.ToString() ?? ObterResource("NA"),
                        QtdTotalCertificados = certificados.Count,
                        QtdUsuariosUnicos = certificados.Select(x => x.IdUsuario).Distinct().Count(),
                        QtdTotalCertificadosAtivos = certificadosAtuais.Count(x => x.DataDeExpiracaoDoCertificado == null || (x.DataDeExpiracaoDoCertificado >= hoje && !EstaNoPeriodoDeRenovacao(x, hoje))),
                        QtdTotalCertificadosRenovacao = certificadosAtuais.Count(x => x.DataDeExpiracaoDoCertificado >= hoje && EstaNoPeriodoDeRenovacao(x, hoje)),
                        QtdTotalCertificadosExpirados = certificadosAtuais.Count(x => x.DataDeExpiracaoDoCertificado < hoje)
                    })
                    .OrderBy(x => (string)x.Titulo)
                    .ToList();
        }

        /// <summary>
        /// The renewal period opens InicioPeriodoRenovacao months after the course was concluded.
        /// </summary>
        private static bool EstaNoPeriodoDeRenovacao(IRelatorioCursoPresencialUsuarios registro, DateTime hoje)
        {
            // Worked example: a course concluded on the 10th with InicioPeriodoRenovacao 6 enters
            // the period on the 10th six months later, because AddMonths then equals today. A
            // missing conclusion date or month count returns false. AddMonths keeps the day when
            // it can and otherwise uses the last day of the month, so the 31st plus one month can
            // land on the 30th.
            return registro.InicioPeriodoRenovacao.HasValue && registro.DataConclusaoCurso.HasValue && registro.DataConclusaoCurso.Value.AddMonths(registro.InicioPeriodoRenovacao.Value) <= hoje;
        }

        /// <summary>
        /// User-level records for the trainings sheet, also reused by the consolidated sheet. Each
        /// visible user is paired with every record, and only pairs with the same id survive, which
        /// works as a join. Empty id lists, company 0 and null dates turn their filters off.
        /// SomenteUltimaRodada keeps only records whose EhHistorico is false, so a null flag is
        /// dropped as well.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialUsuarios> ObterDadosDosUsuariosAbaTreinamentos(FiltrosRelatorioCursosDTO filtros)
        {

            // Cast to int? so that Contains can take the nullable department and unit ids of the
            // records. A record with a null id never matches a non-empty list.
            var departamentos = filtros.Departamentos.Select(x => (int?)x).ToList();
            var unidades = filtros.Unidades.Select(x => (int?)x).ToList();

            // Still a query at this point. It is combined with the records before anything is
            // read, and only the ToList at the end of the expression materializes it.
            var usuarios = _servicoUsuariosQueOUsuarioPodeVerLms.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(filtros);

            var registros = (from usuario in usuarios
                         from registro in _repositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy()
                         where (!filtros.Cursos.Any() || filtros.Cursos.Contains(registro.IdCurso))
                               && (filtros.IdEmpresa == 0 || registro.IdEmpresa == (int?)filtros.IdEmpresa)
                               && (!departamentos.Any() || departamentos.Contains(registro.IdDepartamento))
                               && (!unidades.Any() || unidades.Contains(registro.IdUnidade))
                               && (!filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy()
                                       .Where(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id))
                                       .Select(publicoAlvo => publicoAlvo.Hierarquia)
                                       .Any(x => registro.HierarquiaConsolidadaDoCurso.Contains(x)))
                               && (!filtros.Origens.Any() || filtros.Origens.Contains(registro.IdOrigemDoCurso))
                               && (filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
                               && (filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                               && (!filtros.SomenteUltimaRodada || (filtros.SomenteUltimaRodada == true && registro.EhHistorico == false))
                               && registro.IdUsuario == usuario.Id
                         select registro).ToList();

            // The default of DateTime? is null, so these two checks are the same tests as != null.
            // They apply the bounds again to the materialized list.
            if (filtros.DataRealiazacaoDe != default)
            {
                registros = registros.Where(registro => registro.DataDoRegistro >= filtros.DataRealiazacaoDe).ToList();
            }

            if (filtros.DataRealiazacaoAte != default)
            {
                registros = registros.Where(registro => registro.DataDoRegistro <= filtros.DataRealiazacaoAte).ToList();
            }

            return registros;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Writes the trainings rows from A5 through a DataTable with 43 columns. These columns
        /// must follow the template's column order, because LoadFromDataTable is called without
        /// headers and places values by position; the column names stay internal.
        /// </summary>
        private void PreencherAbaTreinamentos(ExcelWorksheet worksheet, List<dynamic> relatorio)
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add("Id", typeof(int));
            dataTable.Columns.Add("Titulo", typeof(string));
            dataTable.Columns.Add("Instituicao", typeof(string));
            dataTable.Columns.Add("CategoriasCurso", typeof(string));
            dataTable.Columns.Add("CompetenciasCurso", typeof(string));
            dataTable.Columns.Add("Origem", typeof(string));
            dataTable.Columns.Add("Tipo", typeof(string));
            dataTable.Columns.Add("CargaHoraria(HH:MM)", typeof(string));
            dataTable.Columns.Add("CargaHoraria(decimal)", typeof(decimal));
            dataTable.Columns.Add("QuantidadeDeAulas", typeof(int));
            dataTable.Columns.Add("QuantidadeDeTurmas", typeof(int));
            dataTable.Columns.Add("PublicoObrigatorioTotal", typeof(int));
            dataTable.Columns.Add("PublicoObrigatorioPendente", typeof(int));
            dataTable.Columns.Add("AlunosInscritosVideoTotal", typeof(int));
            dataTable.Columns.Add("AlunosInscritosVideoObrigatorio", typeof(int));
            dataTable.Columns.Add("AlunosInscritosVideoVoluntario", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosVideoTotal", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosVideoObrigatorio", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosVideoVoluntario", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialTotal", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialObrigatorio", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialVoluntario", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialPendente", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialReprovado", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialDispensados", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosPresencialTotal", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosPresencialObrigatorio", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosPresencialVoluntario", typeof(int));
            dataTable.Columns.Add("AbsenteismoTotal", typeof(int));
            dataTable.Columns.Add("AbsenteismoObrigatorio", typeof(int));
            dataTable.Columns.Add("AbsenteismoVoluntario", typeof(int));
            dataTable.Columns.Add("MediaAvaliacoesPre", typeof(string));
            dataTable.Columns.Add("MediaAvaliacoesPos", typeof(string));
            dataTable.Columns.Add("PesquisaDeReacao", typeof(string));
            dataTable.Columns.Add("PossuiRenovacao", typeof(string));
            dataTable.Columns.Add("RealizacaoIlimitada", typeof(string));
            dataTable.Columns.Add("ExpiraEm", typeof(string));
            dataTable.Columns.Add("InicioPeriodoRenovacao", typeof(string));
            dataTable.Columns.Add("QtdTotalCertificados", typeof(int));
            dataTable.Columns.Add("QtdUsuariosUnicos", typeof(int));
            dataTable.Columns.Add("QtdTotalCertificadosAtivos", typeof(int));
            dataTable.Columns.Add("QtdTotalCertificadosRenovacao", typeof(int));
            dataTable.Columns.Add("QtdTotalCertificadosExpirados", typeof(int));

            foreach (var curso in relatorio)
            {
                // CargaHoraria is expected in HH:mm form, and a value without a colon makes index
                // 1 throw. The decimal column gets hours plus minutes over 60, so 08:30 gives 8 +
                // 0.5 = 8.5 and 01:15 gives 1.25.
                double cargaHoraria = Convert.ToDouble(curso.CargaHoraria.Split(':')[0]);
                double cargaMinutos = Convert.ToDouble(curso.CargaHoraria.Split(':')[1]) / 60;
                var cargaHorariaEmHoras = cargaHoraria + cargaMinutos;
                // The values follow the column order. The DataTable converts the workload double
                // into its decimal column.
                dataTable.Rows.Add(

                        curso.IdCurso,
                        curso.Titulo,
                        curso.Instituicao,
                        curso.CategoriasCurso,
                        curso.CompetenciasCurso,
                        curso.Origem,
                        curso.Tipo,
                        curso.CargaHoraria,
                        cargaHorariaEmHoras,
                        curso.QuantidadeDeAulas,
                        curso.QuantidadeDeTurmas,
                        curso.PublicoObrigatorioTotal,
                        curso.PublicoObrigatorioPendente,
                        curso.AlunosInscritosVideoTotal,
                        curso.AlunosInscritosVideoObrigatorio,
                        curso.AlunosInscritosVideoVoluntario,
                        curso.AlunosTreinadosVideoTotal,
                        curso.AlunosTreinadosVideoObrigatorio,
                        curso.AlunosTreinadosVideoVoluntario,
                        curso.AlunosInscritosPresencialTotal,
                        curso.AlunosInscritosPresencialObrigatorio,
                        curso.AlunosInscritosPresencialVoluntario,
                        curso.AlunosInscritosPresencialPendente,
                        curso.AlunosInscritosPresencialReprovado,
                        curso.AlunosInscritosPresencialDispensados,
                        curso.AlunosTreinadosPresencialTotal,
                        curso.AlunosTreinadosPresencialObrigatorio,
                        curso.AlunosTreinadosPresencialVoluntario,
                        curso.AbsenteismoTotal,
                        curso.AbsenteismoObrigatorio,
                        curso.AbsenteismoVoluntario,
                        curso.MediaAvaliacoesPre,
                        curso.MediaAvaliacoesPos,
                        curso.PesquisaDeReacao,
                        curso.PossuiRenovacao,
                        curso.RealizacaoIlimitada,
                        curso.ExpiraEm,
                        curso.InicioPeriodoRenovacao,
                        curso.QtdTotalCertificados,
                        curso.QtdUsuariosUnicos,
                        curso.QtdTotalCertificadosAtivos,
                        curso.QtdTotalCertificadosRenovacao,
                        curso.QtdTotalCertificadosExpirados
                        );
            }

            // With no courses, one empty row is added. The listing area then gets a blank line,
            // and Rows.Count is 1 for the bold-row position below.
            if (!relatorio.Any())
            {
                dataTable.Rows.Add(new object[] { });
            }

            worksheet.Cells[RelatorioCursoPresencial.Listagem].LoadFromDataTable(dataTable, false);
            // Bolds the column G cell just below the data. Data starts at row 5, so 10 rows fill
            // rows 5 to 14 and G15 is bolded.
            worksheet.Cells[string.Format("G{0}", dataTable.Rows.Count + 5)].Style.Font.Bold = true;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// One row per class. Class records come from ObterDadosDosCursosAbaTurmas and learner
        /// records from ObterDadosDosUsuariosAbaTurmas. Both are grouped in memory, and each class
        /// looks up its learners by class id and its course's learners by course id.
        /// </summary>
        private List<object> ObterAbaTurmas(FiltrosRelatorioCursosDTO filtros)
        {
            IIdioma idiomaCorrente = _idiomaCorrente;
            // Only records with a class id form rows; course records without a class are dropped
            // here.
            List<IRelatorioCursoPresencialCursos> dadosDosCursos = this.ObterDadosDosCursosAbaTurmas(filtros).ToList();
            var turmas = (from x in dadosDosCursos
                          where x.IdTurma.HasValue
                          group x by x.IdTurma).ToList();

            List<IRelatorioCursoPresencialUsuarios> dadosDosUsuarios = this.ObterDadosDosUsuariosAbaTurmas(filtros).ToList();
            // One group per class and learner, holding all of that learner's records in the class.
            var dadosDosUsuariosAgrupadosPorTurma = (from x in dadosDosUsuarios
                                          where x.IdTurma.HasValue
                                          group x by new { x.IdTurma, x.IdUsuario } into z
                                          select z).ToList();
            // One group per course and learner. The class rows take the latest record of each
            // group to average the pre and post tests and to sum the surveys, so those figures
            // cover every learner of the course, not only those in the class.
            var dadosDosUsuariosAgrupadosPorCurso = (from x in dadosDosUsuarios
                                                     group x by new { x.IdCurso, x.IdUsuario } into z
                                                     select z).ToList();

            // For each class, a learner is enrolled when any of their class records is inscritos,
            // aprovados, iniciados, faltantes or visualizados. An enrolled learner counts as
            // mandatory when any record is Obrigatorio and as voluntary otherwise, so each lands
            // in exactly one of the two. Pending and failed use only the latest record, while
            // exempt, trained and absent use any record. Remaining seats are seats minus enrolled:
            // 20 seats with 14 enrolled leave 6. Lesson and class titles need at least one
            // non-null title in the group, or First throws.
            var aba = (from turmaGrupo in turmas
                       let ultimoRegistroDaTurmaNoPeriodo = (from x in turmaGrupo
                                                             orderby x.DataDoRegistro descending
                                                             select x).First()
                       let dadosDosUsuariosNaTurma = (from x in dadosDosUsuariosAgrupadosPorTurma
                                                      where x.First().IdTurma == turmaGrupo.Key
                                                      select x).ToList()
                       let ultimoRegistroDosUsuariosNoCurso = (from x in dadosDosUsuariosAgrupadosPorCurso
                                                               where x.First().IdCurso == turmaGrupo.First().IdCurso
                                                               select x.OrderByDescending(y => y.DataDoRegistro).First()).ToList()
                       let inscritos = dadosDosUsuariosNaTurma.Count(x => x.Any(y =>
                                y.StatusNaTurma == TurmaUsuarioStatus.inscritos
                                || y.StatusNaTurma == TurmaUsuarioStatus.aprovados
                                || y.StatusNaTurma == TurmaUsuarioStatus.iniciados
                                || y.StatusNaTurma == TurmaUsuarioStatus.faltantes
                                || y.StatusNaTurma == TurmaUsuarioStatus.visualizados))
                       let inscritosObrigatorio = dadosDosUsuariosNaTurma.Count(x => x.Any(y =>
                                y.StatusNaTurma == TurmaUsuarioStatus.inscritos
                                || y.StatusNaTurma == TurmaUsuarioStatus.aprovados
                                || y.StatusNaTurma == TurmaUsuarioStatus.iniciados
                                || y.StatusNaTurma == TurmaUsuarioStatus.faltantes
                                || y.StatusNaTurma == TurmaUsuarioStatus.visualizados)
                                && x.Any(y => y.Publico == CursoUsuarioPublico.Obrigatorio))
                       let inscritosVoluntario = dadosDosUsuariosNaTurma.Count(x => x.Any(y =>
                                y.StatusNaTurma == TurmaUsuarioStatus.inscritos
                                || y.StatusNaTurma == TurmaUsuarioStatus.aprovados
                                || y.StatusNaTurma == TurmaUsuarioStatus.iniciados
                                || y.StatusNaTurma == TurmaUsuarioStatus.faltantes
                                || y.StatusNaTurma == TurmaUsuarioStatus.visualizados)
                                && x.All(y => y.Publico != CursoUsuarioPublico.Obrigatorio))
                       let pendentes = dadosDosUsuariosNaTurma.Count(x =>
                                x.OrderByDescending(y => y.DataDoRegistro).First().StatusNaTurma == TurmaUsuarioStatus.pendentes)
                       let reprovados = dadosDosUsuariosNaTurma.Count(x =>
                                x.OrderByDescending(y => y.DataDoRegistro).First().StatusNaTurma == TurmaUsuarioStatus.reprovados)
                       let dispensados = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.dispensados))
                       let treinados = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.aprovados))
                       let treinadosObrigatorio = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.Publico == CursoUsuarioPublico.Obrigatorio)
                                && x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.aprovados))
                       let treinadosVoluntario = dadosDosUsuariosNaTurma.Count(x =>
                                x.All(y => y.Publico != CursoUsuarioPublico.Obrigatorio)
                                && x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.aprovados))
                       let totalDeFaltas = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.faltantes))
                       let totalDeFaltasObrigatorio = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.Publico == CursoUsuarioPublico.Obrigatorio)
                                && x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.faltantes))
                       let totalDeFaltasVoluntario = dadosDosUsuariosNaTurma.Count(x =>
                                x.All(y => y.Publico != CursoUsuarioPublico.Obrigatorio)
                                && x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.faltantes))
                       let mediaPre = ultimoRegistroDaTurmaNoPeriodo.AulaPossuiAvaliacaoPre == true ? (ultimoRegistroDosUsuariosNoCurso.Any(x => x.MediaPreNaAula != null)) ? ultimoRegistroDosUsuariosNoCurso.Where(x => x.MediaPreNaAula != null).Average(x => x.MediaPreNaAula ?? 0).ToString("F2") : 0.ToString() : ObterResource("NA")
                       let mediaPos = ultimoRegistroDaTurmaNoPeriodo.AulaPossuiAvaliacaoPos == true ? (ultimoRegistroDosUsuariosNoCurso.Any(x => x.MediaPosNaAula != null)) ? ultimoRegistroDosUsuariosNoCurso.Where(x => x.MediaPosNaAula != null).Average(x => x.MediaPosNaAula ?? 0).ToString("F2") : 0.ToString() : ObterResource("NA")
                       let pesquisaReacao = ultimoRegistroDaTurmaNoPeriodo.AulaPossuiPesquisa == true ? ultimoRegistroDosUsuariosNoCurso.Where(x => x.QtdPesquisasRespondidasNaAula != null).Sum(x => x.QtdPesquisasRespondidasNaAula ?? 0).ToString(System.Globalization.CultureInfo.InvariantCulture) : ObterResource("NA")
                       let categoriasCurso = (turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? turmaGrupo.First()).CategoriasCursoConcatenadas
                       let competenciasCurso = (turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? turmaGrupo.First()).CompetenciasCursoConcatenadas
                       let tituloCurso = (turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDoCurso != null) ?? turmaGrupo.First()).TituloDoCurso
                       let dadosDaOrigem = turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null)
                                            ?? turmaGrupo.FirstOrDefault(x => x.OrigensConcatenadas != null)
                       let origemCurso = dadosDaOrigem?.OrigensConcatenadas
                       let tipoCurso = ultimoRegistroDaTurmaNoPeriodo.TipoDoCurso == CursoPresencialTipo.Presencial ? ObterResource("cursoPresencial") : ((ultimoRegistroDaTurmaNoPeriodo.TipoDoCurso == CursoPresencialTipo.Hibrido) ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar") : ObterResource("Webinar"))
                       let categorias = categoriasCurso != null ? (categoriasCurso.Contains(",") ? categoriasCurso.Substring(0, categoriasCurso.Length - 2) : categoriasCurso) : string.Empty
                       let competencias = competenciasCurso != null ? (competenciasCurso.Contains(",") ? competenciasCurso.Substring(0, competenciasCurso.Length - 2) : competenciasCurso) : string.Empty
                       let idCurso = turmaGrupo.First().IdCurso
                       let qtdVagasRestantes = turmaGrupo.First().QuantidadeDeVagas - inscritos
                       let vagasPrevistas = turmaGrupo.First().NumeroDeVagasPrevistas
                       let cargaHorariaCurso = core.dominio.Core.Extensions.CargaHorariaExtensions.ObterCargaHorariaNoFormatoHHmm(ultimoRegistroDaTurmaNoPeriodo.CargaHorariaDoCurso)
                       let dadosDaAula = turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDaAula != null)
                                            ?? turmaGrupo.First(x => x.TituloDaAula != null)
                       let tituloAula = dadosDaAula.TituloDaAula
                       let dadosDaTurma = turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDaTurma != null)
                                            ?? turmaGrupo.First(x => x.TituloDaTurma != null)
                       let tituloTurma = dadosDaTurma.TituloDaTurma
                       select new
                       {
                           // Pre and post averages and the survey total appear only when the
                           // class's latest record says the lesson has them; otherwise they show
                           // NA. With the flag set but no learner value, the average shows 0. The
                           // survey total is formatted with the invariant culture. Fields read
                           // from turmaGrupo.First() come from the first record of the class in
                           // source order, not the latest. Rows are sorted by course, lesson and
                           // class title.
                           NomeCurso = tituloCurso,
                           Origem = origemCurso,
                           Tipo = tipoCurso,
                           CategoriasCurso = categorias,
                           CompetenciasCurso = competencias,
                           IdCurso = idCurso,
                           QuantidadeVagasDisponiveis = qtdVagasRestantes,
                           NumeroDeVagasPrevistas = vagasPrevistas,
                           CargaHoraria = cargaHorariaCurso,
                           NomeAula = tituloAula,
                           NomeTurma = tituloTurma,
                           QuantidadeVagasTurma = turmaGrupo.First().QuantidadeDeVagas,
                           Instrutor = turmaGrupo.First().Instrutores,
                           Tutor = turmaGrupo.First().Tutores,
                           DataInicioTurma = core.infra.Extensions.DateTimeExtensions.ToShortDateString(turmaGrupo.First().DataInicioDaTurma),
                           DataFimTurma = core.infra.Extensions.DateTimeExtensions.ToShortDateString(turmaGrupo.First().DataFimDaTurma),
                           Status = turmaGrupo.First().StatusDaTurma,
                           InscricoesTotal = inscritos,
                           InscricoesObrigatorio = inscritosObrigatorio,
                           InscricoesVoluntario = inscritosVoluntario,
                           InscricoesPendentes = pendentes,
                           InscricoesReprovados = reprovados,
                           InscricoesDispensados = dispensados,
                           TreinadosTotal = treinados,
                           TreinadosObrigatorio = treinadosObrigatorio,
                           TreinadosVoluntario = treinadosVoluntario,
                           AbsenteismoTotal = totalDeFaltas,
                           AbsenteismoObrigatorio = totalDeFaltasObrigatorio,
                           AbsenteismoVoluntario = totalDeFaltasVoluntario,
                           AvaliacoesMediaPreTeste = mediaPre,
                           AvaliacoesMediaPosTeste = mediaPos,
                           AvaliacoesPesquisaReacao = pesquisaReacao,
                           QtdListaEspera = ultimoRegistroDaTurmaNoPeriodo.QtdListaEspera
                       })
                       .OrderBy(x => x.NomeCurso)
                       .ThenBy(x => x.NomeAula)
                       .ThenBy(x => x.NomeTurma);

            // The anonymous rows are returned as objects. PreencherAbaTurmas reads their
            // properties through dynamic, so a renamed property fails only at run time.
            return aba.ToList<object>();
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {

        /// <summary>
        /// Uses the same filters as the trainings course query, except that the per-course activity
        /// check looks only at agenda dates. With a bound set, a course needs one agenda record
        /// within both bounds, and video records never meet this check.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialCursos> ObterDadosDosCursosAbaTurmas(FiltrosRelatorioCursosDTO filtros)
        {
            var dados = _repositorioRelatorioCursoPresencialCursos.ObterTodosLazy();
            var resultado = dados.Where(registro => (!filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy().Where(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id)).Select(publicoAlvo => publicoAlvo.Hierarquia).Any(x => registro.HierarquiaConsolidadaDoCurso.Contains(x)))
                                  && (!filtros.Cursos.Any() || filtros.Cursos.Contains(registro.IdCurso))
                                  && (!filtros.Origens.Any() || filtros.Origens.Contains(registro.IdOrigemDoCurso))
                                  && (filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
                                  && (filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                                  && _repositorioRelatorioCursoPresencialCursos.ObterTodosLazy().Where(registro1 => registro1.IdCurso == registro.IdCurso).Any(x => (filtros.DataRealiazacaoDe == null || (x.DataDaAgenda != null && x.DataDaAgenda >= filtros.DataRealiazacaoDe)) && (filtros.DataRealiazacaoAte == null || (x.DataDaAgenda != null && x.DataDaAgenda <= filtros.DataRealiazacaoAte))));

            return resultado.ToList();
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// User-level records for the classes sheet. They use the same join and filters as the
        /// trainings query, written with method syntax and without the SomenteUltimaRodada filter,
        /// so historic rounds are kept.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialUsuarios> ObterDadosDosUsuariosAbaTurmas(FiltrosRelatorioCursosDTO filtros)
        {
            var departamentos = filtros.Departamentos.Select(x => (int?)x).ToList();
            var unidades = filtros.Unidades.Select(x => (int?)x).ToList();

            var queryUsuariosPermitidosAoGestor =
               _servicoUsuariosQueOUsuarioPodeVerLms.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(filtros);

            // Each visible user is paired with every record. The last Where keeps only the pairs
            // with matching ids, and Select drops the user, leaving the records.
            var query = queryUsuariosPermitidosAoGestor.SelectMany(usuario => _repositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy(),
                (usuario, registro) => new
                {
                    usuario = usuario,
                    registro = registro
                }).Where(item => filtros.IdEmpresa == 0 || item.registro.IdEmpresa == (int?)filtros.IdEmpresa)
 .Where(item => !departamentos.Any() || departamentos.Contains(item.registro.IdDepartamento)).Where(item => !unidades.Any() || unidades.Contains(item.registro.IdUnidade)).Where(item => !filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy().Where<br.ixvanor.produto.core.dominio.Core.Entidades.PublicoAlvo>(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id)).Select<br.ixvanor.produto.core.dominio.Core.Entidades.PublicoAlvo, string>(publicoAlvo => publicoAlvo.Hierarquia).Any<string>(x => item.registro.HierarquiaConsolidadaDoCurso.Contains(x))).Where(item => !filtros.Cursos.Any() || filtros.Cursos.Contains(item.registro.IdCurso)).Where(item => !filtros.Origens.Any() || filtros.Origens.Contains(item.registro.IdOrigemDoCurso))
 .Where(item => filtros.DataRealiazacaoDe == null || item.registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
.Where(item => filtros.DataRealiazacaoAte == null || item.registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                .Where(item => item.registro.IdUsuario == item.usuario.Id)
                .Select(item => item.registro);

            var registros = query.ToList();

            // The date bounds are applied again once the list is in memory.
            if (filtros.DataRealiazacaoDe != null)
            {
                registros = registros.Where(registro => filtros.DataRealiazacaoDe <= registro.DataDoRegistro).ToList();
            }

            if (filtros.DataRealiazacaoAte != null)
            {
                registros = registros.Where(registro => filtros.DataRealiazacaoAte >= registro.DataDoRegistro).ToList();
            }

            return registros;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Writes the class rows from A5. The 34 DataTable columns follow the template order, which
        /// differs from the property order of the rows: planned seats come after the status, and
        /// the waiting list comes after the exempt count. Absence counts go into string columns and
        /// are stored as text.
        /// </summary>
        private void PreencherAbaTurmas(ExcelWorksheet worksheet, List<object> relatorio)
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add("ID", typeof(int));
            dataTable.Columns.Add("TITULO", typeof(string));
            dataTable.Columns.Add("CATEGORIA", typeof(string));
            dataTable.Columns.Add("COMPETENCIA", typeof(string));
            dataTable.Columns.Add("ORIGEM", typeof(string));
            dataTable.Columns.Add("TIPO", typeof(string));
            dataTable.Columns.Add("CargaHoraria(HH:MM)", typeof(string));
            dataTable.Columns.Add("CargaHoraria(decimal)", typeof(decimal));
            dataTable.Columns.Add("AULA", typeof(string));
            dataTable.Columns.Add("TITULO_TURMA", typeof(string));
            dataTable.Columns.Add("QTD_VAGAS", typeof(int));
            dataTable.Columns.Add("QTD_VAGAS_DISPONIVEIS", typeof(int));
            dataTable.Columns.Add("INSTRUTOR", typeof(string));
            dataTable.Columns.Add("TUTOR", typeof(string));
            dataTable.Columns.Add("INICIO", typeof(string));
            dataTable.Columns.Add("FIM", typeof(string));
            dataTable.Columns.Add("STATUS", typeof(string));
            dataTable.Columns.Add("NUMERO_VAGAS_PREVISTAS", typeof(int));
            dataTable.Columns.Add("INSCRITOS", typeof(int));
            dataTable.Columns.Add("INSC_OBRIGATORIO", typeof(int));
            dataTable.Columns.Add("INSC_VOLUNTARIO", typeof(int));
            dataTable.Columns.Add("INSC_PENDENTES", typeof(int));
            dataTable.Columns.Add("INSC_REPROVADOS", typeof(int));
            dataTable.Columns.Add("INSC_DISPENSADOS", typeof(int));
            dataTable.Columns.Add("LISTA_ESPERA", typeof(int));
            dataTable.Columns.Add("TREIN_TOTAL", typeof(int));
            dataTable.Columns.Add("TREIN_OBRIGATORIO", typeof(int));
            dataTable.Columns.Add("TREIN_VOLUNTARIO", typeof(int));
            dataTable.Columns.Add("ABS_TOTAL", typeof(string));
            dataTable.Columns.Add("ABS_OBRIGATORIO", typeof(string));
            dataTable.Columns.Add("ABS_VOLUNTARIO", typeof(string));
            dataTable.Columns.Add("AVAL_MEDIAPRE", typeof(string));
            dataTable.Columns.Add("AVAL_MEDIAPOS", typeof(string));
            dataTable.Columns.Add("AVAL_PESQUISAREACAO", typeof(string));
            foreach (dynamic row in relatorio)
            {
                // Same HH:mm conversion as the trainings sheet: 02:45 gives 2 + 0.75 = 2.75.
                double carga_horaria = Convert.ToDouble(row.CargaHoraria.Split(':')[0]);
                double carga_horaria_minuto = Convert.ToDouble(row.CargaHoraria.Split(':')[1]) / 60;
                var carga_horaria_completa = carga_horaria + carga_horaria_minuto;
                dataTable.Rows.Add(
                    row.IdCurso,
                    row.NomeCurso,
                    row.CategoriasCurso,
                    row.CompetenciasCurso,
                    row.Origem,
                    row.Tipo,
                    row.CargaHoraria,
                    carga_horaria_completa,
                    row.NomeAula,
                    row.NomeTurma,
                    row.QuantidadeVagasTurma,
                    row.QuantidadeVagasDisponiveis,
                    row.Instrutor,
                    row.Tutor,
                    row.DataInicioTurma,
                    row.DataFimTurma,
                    row.Status,
                    row.NumeroDeVagasPrevistas,
                    row.InscricoesTotal,
                    row.InscricoesObrigatorio,
                    row.InscricoesVoluntario,
                    row.InscricoesPendentes,
                    row.InscricoesReprovados,
                    row.InscricoesDispensados,
                    row.QtdListaEspera,
                    row.TreinadosTotal,
                    row.TreinadosObrigatorio,
                    row.TreinadosVoluntario,
                    row.AbsenteismoTotal,
                    row.AbsenteismoObrigatorio,
                    row.AbsenteismoVoluntario,
                    row.AvaliacoesMediaPreTeste,
                    row.AvaliacoesMediaPosTeste,
                    row.AvaliacoesPesquisaReacao
                );
            }
            // An empty result still writes one blank row.
            if (!relatorio.Any()) dataTable.Rows.Add();
            worksheet.Cells[RelatorioCursoPresencial.Listagem].LoadFromDataTable(dataTable, false);
            // Bolds the column F cell just below the data; it moves down one row for each class
            // row.
            worksheet.Cells[$"F{dataTable.Rows.Count + 5}"].Style.Font.Bold = true;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {

        #region [ Aba Participação ]

        /// <summary>
        /// Na aba participação cada linha deverá ser uma combinação de usuario + agenda + aula
        /// Se um usuário participou de duas aulas por exemplo a lista terá duas linhas com os mesmos dados do curso e usuário, a mesma agenda, mas cada uma com uma aula diferente!
        /// </summary>
        /// <param name="filtros"></param>
        private List<RelUsuariosDTO> ObterAbaParticipacaoPresencial(FiltrosRelatorioCursosDTO filtros)
        {
	        // The sheet is built from each learner's latest record in each agenda. The local copy
	        // of the language is captured by the lambdas.
	        IIdioma idiomaCorrente = _idiomaCorrente;
            // Materialized once; all three groupings below read this list.
            var dadosDosUsuarios = ObterDadosDosUsuariosAbaParticipacaoPresencial(filtros).ToList();
            // One group per agenda and learner. Records without an agenda are left out, so a
            // learner with no agenda record in the period gets no row.
            var dadosDosUsuariosAgrupadosPorAgenda = dadosDosUsuarios.Where(x => x.IdAgenda != null).GroupBy(x => new { x.IdAgenda, x.IdUsuario }).ToList();
            // One group per course and learner. It is used only to choose between mandatory and
            // voluntary across all of the learner's records in the course.
            var dadosDosUsuariosAgrupadosPorCurso = dadosDosUsuarios.GroupBy(x => new { x.IdCurso, x.IdUsuario }).ToList();
            // One group per lesson and learner, used for the pre and post averages and the survey
            // status. Records without a lesson id are left out, so a latest agenda record with a
            // null lesson finds no group and the First below throws.
            var dadosDosUsuariosAgrupadosPorAula = dadosDosUsuarios.Where(x => x.IdAula != null).GroupBy(x => new { x.IdAula, x.IdUsuario }).ToList();

            // Each Select wraps the previous object in a property named cc. In the final selector,
            // c.cc is the categories step, c.cc.cc the latest lesson record, four cc the course
            // group, five cc the latest agenda records, and six cc the learner's latest agenda
            // record. The latest record is the first one holding the group's maximum
            // DataDoRegistro, and every record sharing that date is kept, so text fields can pick
            // the current language among them. A missing average shows zero in the current
            // culture's number format.
            return
                dadosDosUsuariosAgrupadosPorAgenda.Select(x => x.First(y => y.DataDoRegistro == x.Max(z => z.DataDoRegistro))).ToList()
                    .Select(usuario => new
                    {
                        usuario,
                        grupo =
                            dadosDosUsuariosAgrupadosPorAgenda.First(
                                x => x.Key.IdUsuario == usuario.IdUsuario && x.Key.IdAgenda == usuario.IdAgenda)
                    })
                    .Select(
                        cc =>
                            new { cc, ultimosRegistrosDoUsuarioNaAgenda = cc.grupo.Where(x => x.DataDoRegistro == cc.usuario.DataDoRegistro).ToList() })
                    .Select(
                        cc =>
                            new { cc, grupoNoCurso = dadosDosUsuariosAgrupadosPorCurso.First(x => x.Key.IdUsuario == cc.cc.usuario.IdUsuario && x.Key.IdCurso == cc.cc.usuario.IdCurso) })
                    .Select(
                        cc =>
                            new { cc, grupoNaAula = dadosDosUsuariosAgrupadosPorAula.First(x => x.Key.IdUsuario == cc.cc.cc.usuario.IdUsuario && x.Key.IdAula == cc.cc.cc.usuario.IdAula) })
                    .Select(
                        cc =>
                            new { cc, ultimoRegistroDoUsuarioNaAula = cc.grupoNaAula.First(x => x.DataDoRegistro == cc.grupoNaAula.Max(y => y.DataDoRegistro)) })
                    .Select(cc => new {
						cc, categoriasCurso =
							(cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ??
							 cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).CategoriasCursoConcatenadas
					})
                    .Select(cc => new { cc, competenciasCurso = (cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).CompetenciasCursoConcatenadas })
                    .Select(c =>
                        new RelUsuariosDTO
                        {
                            // Curso
                            CursoNome = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).TituloDoCurso,
							CursoOrigem =
								(c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null) ??
								 c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.OrigensConcatenadas != null))?.OrigensConcatenadas,
							CursoTipo = c.cc.cc.cc.cc.cc.cc.usuario.TipoDoCurso == CursoPresencialTipo.Presencial ? ObterResource("cursoPresencial") : (c.cc.cc.cc.cc.cc.cc.usuario.TipoDoCurso == CursoPresencialTipo.Hibrido ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar") : ObterResource("Webinar")),
							IdCurso = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).IdCurso,
							CategoriasCurso = c.cc.categoriasCurso != null ? (c.cc.categoriasCurso.Contains(",") ? c.cc.categoriasCurso.Substring(0, c.cc.categoriasCurso.Length - 2) : c.cc.categoriasCurso) : string.Empty,
							CompetenciasCurso = c.competenciasCurso != null ? (c.competenciasCurso.Contains(",") ? c.competenciasCurso.Substring(0, c.competenciasCurso.Length - 2) : c.competenciasCurso) : string.Empty,
							CargoNivel = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).CargoNivelUsuario,
                            CargaHoraria = c.cc.cc.cc.cc.cc.cc.usuario.CargaHorariaDoCurso.ToString("F2").ObterCargaHorariaNoFormatoHHmm(),
                            // Aula
                            Aula = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDaAula != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First(x => x.TituloDaAula != null)).TituloDaAula,
                            // Turma
                            Turma = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDaTurma != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First(x => x.TituloDaTurma != null)).TituloDaTurma,
                            // Aplicador
                            Instituicao = c.cc.cc.cc.cc.cc.cc.usuario.Instituicao,
                            // Agenda
                            Data = c.cc.cc.cc.cc.cc.cc.usuario.DataDaAgenda.ToShortDateString(),
                            // Participantes
                            Documento = c.cc.cc.cc.cc.cc.cc.usuario.Documento,
                            Email = c.cc.cc.cc.cc.cc.cc.usuario.Email,
                            Matricula = c.cc.cc.cc.cc.cc.cc.usuario.Matricula,
                            Nome = c.cc.cc.cc.cc.cc.cc.usuario.NomeDoUsuario,
                            Situacao = ObterStatusDoUsuario(c.cc.cc.cc.cc.cc.cc.usuario.Status),
                            // Estrutura Organizacional
                            Empresa = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaEmpresa != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDaEmpresa != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).NomeDaEmpresa,
                            Diretoria = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaDiretoria != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDaDiretoria != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).NomeDaDiretoria,
							Departamento = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoDepartamento != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDoDepartamento != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).NomeDoDepartamento,
							Unidade = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaUnidade != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDaUnidade != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).NomeDaUnidade,
							Cargo = (c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoCargo != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDoCargo != null) ?? c.cc.cc.cc.cc.cc.ultimosRegistrosDoUsuarioNaAgenda.First()).NomeDoCargo,
                            Sexo = c.cc.cc.cc.cc.cc.cc.usuario.Sexo != null ? (c.cc.cc.cc.cc.cc.cc.usuario.Sexo == Sexo.Masculino ? ObterResource("masculino") : ObterResource("feminino")) : "",
                            Admissao = c.cc.cc.cc.cc.cc.cc.usuario.DataDeAdmissao.ToShortDateString(),
                            // Curso Usuario
                            PublicoAlvo = c.cc.cc.cc.cc.grupoNoCurso.Any(x => x.Publico == CursoUsuarioPublico.Obrigatorio) ? ObterResource("obrigatorio") : ObterResource("voluntario"),
                            Presenca = c.cc.cc.cc.cc.cc.cc.usuario.StatusNaAgenda == AgendaUsuarioStatus.COMPARECEU
                                ? ObterResource("compareceu")
                                : c.cc.cc.cc.cc.cc.cc.usuario.StatusNaAgenda == AgendaUsuarioStatus.FALTOU
                                    ? ObterResource("faltou")
                                    : c.cc.cc.cc.cc.cc.cc.usuario.StatusNaAgenda == AgendaUsuarioStatus.DISPENSADO
                                        ? ObterResource("dispensado")
                                        : ObterResource("naoInformado"),
                            Justificativa = c.cc.cc.cc.cc.cc.cc.usuario.Justificativa,
                            Reciclagem = string.Empty,
                            MediaPreTeste = string.Format("{0:n}", c.cc.cc.ultimoRegistroDoUsuarioNaAula.MediaPreNoCurso ?? decimal.Zero),
                            MediaPosTeste = string.Format("{0:n}", c.cc.cc.ultimoRegistroDoUsuarioNaAula.MediaPosNoCurso ?? decimal.Zero),
                            PesquisaDeReacao = c.cc.cc.ultimoRegistroDoUsuarioNaAula.StatusDasPesquisasNaAula == PesquisasUsuarioStatus.Concluido ? ObterResource("Concluido") : (c.cc.cc.ultimoRegistroDoUsuarioNaAula.StatusDasPesquisasNaAula == PesquisasUsuarioStatus.EmAberto ? ObterResource("emAberto") : ObterResource("NA")),
                            // Líder
                            DocumentoDoLider = c.cc.cc.cc.cc.cc.cc.usuario.DocumentoDoLider,
                            EmailDoLider = c.cc.cc.cc.cc.cc.cc.usuario.EmailDoLider,
                            MatriculaDoLider = c.cc.cc.cc.cc.cc.cc.usuario.MatriculaDoLider,
                            NomeDoLider = c.cc.cc.cc.cc.cc.cc.usuario.NomeDoLider,
                            DepartamentoNiveis = string.IsNullOrEmpty(c.cc.cc.cc.cc.cc.cc.usuario.DepartamentoNiveis) ? (new string[] {}) : c.cc.cc.cc.cc.cc.cc.usuario.DepartamentoNiveis.Split('|'),
                            // Rodadas
                            Rodada = c.cc.cc.cc.cc.cc.cc.usuario.EhHistorico.GetValueOrDefault(false) ? ObterResource("historico") : ObterResource("atual"),
                            NumeroRodada = c.cc.cc.cc.cc.cc.cc.usuario.Rodada.GetValueOrDefault(1),
                            IdUsuario = c.cc.cc.cc.cc.cc.cc.usuario.IdUsuario
                        })
                        .OrderBy(x => x.CursoNome)
                        .ThenBy(x => x.Aula)
                        .ThenBy(x => x.Turma)
                        .ThenBy(x => x.Data == string.Empty ? (DateTime?)null : DateTime.Parse(x.Data))
                        .ThenBy(x => x.Nome)
                        .ToList();
        }

        #endregion



    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
         /// <summary>
         /// User-level records for the classroom participation sheet. They use the same join and
         /// filters as the classes query, with no round filter. The agenda requirement is applied
         /// later, by the grouping in ObterAbaParticipacaoPresencial.
         /// </summary>
         private IEnumerable<IRelatorioCursoPresencialUsuarios> ObterDadosDosUsuariosAbaParticipacaoPresencial(FiltrosRelatorioCursosDTO filtros)
         {
             List<int?> departamentos = filtros.Departamentos.Select(x => (int?)x).ToList();
             List<int?> unidades = filtros.Unidades.Select(x => (int?)x).ToList();
             var usuarios = _servicoUsuariosQueOUsuarioPodeVerLms.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(filtros);


             // Every visible user is paired with every record; the Where below keeps the pairs
             // whose ids match.
             var usuariosERegistros = from usuario in usuarios
                                                from registro in _repositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy()
                                                select new { usuario, registro };
             
             // Reassigning the variable only adds the Where to the query; nothing is read until
             // the ToList below.
             usuariosERegistros = usuariosERegistros.Where(
               item =>
               (filtros.IdEmpresa == 0 || item.registro.IdEmpresa == filtros.IdEmpresa) &&
               (departamentos.Any() == false || departamentos.Contains(item.registro.IdDepartamento)) && (unidades.Any() == false || unidades.Contains(item.registro.IdUnidade)) && 
               (filtros.PublicosAlvo.Any() == false || _repositorioPublicoAlvo.ObterTodosLazy().Where((publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id))).Select((publicoAlvo => publicoAlvo.Hierarquia)).Any(x => item.registro.HierarquiaConsolidadaDoCurso.Contains(x))) && 
               (filtros.Cursos.Any() == false || filtros.Cursos.Contains(item.registro.IdCurso)) && (filtros.Origens.Any() == false || filtros.Origens.Contains(item.registro.IdOrigemDoCurso)) &&
               (filtros.DataRealiazacaoDe == null || item.registro.DataDoRegistro >= filtros.DataRealiazacaoDe) &&
               (filtros.DataRealiazacaoAte == null || item.registro.DataDoRegistro <= filtros.DataRealiazacaoAte) &&
               item.usuario.Id == item.registro.IdUsuario);

             var retorno = usuariosERegistros.Select(item => item.registro).ToList();

             // The same date bounds, applied to the materialized list.
             if (filtros.DataRealiazacaoDe != null)
             {
                 retorno = retorno.Where(x => x.DataDoRegistro >= filtros.DataRealiazacaoDe).ToList();
             }
             if (filtros.DataRealiazacaoAte != null)
             {
                 retorno = retorno.Where(x => x.DataDoRegistro <= filtros.DataRealiazacaoAte).ToList();
             }

             return retorno;
         }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Writes the classroom participation rows from A5. Each row holds 17 leading values, one
        /// value per department level and 18 trailing values: 35 plus the level count in all. The
        /// 17 leading values end at column 17, so the levels land in column 18, where Exportar
        /// inserted their columns.
        /// </summary>
        private void PreencherAbaParticipacaoPresencial(ExcelWorksheet worksheet, List<RelUsuariosDTO> relatorio)
        {
            // Read after Exportar inserted the level columns, so the table width includes them.
            var colunaLimite = worksheet.Dimension.End.Column;
            var dtParticipacao = new DataTable();
            // The level count comes from the first row that has any levels. Rows with fewer levels
            // are padded with empty cells, and extra levels are dropped.
            var qtdDepartamentoNiveis = relatorio.Any(x => x.DepartamentoNiveis.Any()) ? relatorio.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0;
            for (int i = 0; i < colunaLimite; i++)
            {
                // Column 7 is typed double so the decimal workload (tempoTotal) lands in Excel as a
                // number.
                if (i == 7)
                {
                    dtParticipacao.Columns.Add(string.Format("Coluna_{0}", i), typeof(double));
                }
                else
                {
                    dtParticipacao.Columns.Add(string.Format("Coluna_{0}", i), typeof(string));
                }
            }

            // CacheOrgaoResponsavel is created once with the current language and every distinct
            // user id of the sheet; each row then asks it for its own user.
            var ids = relatorio.Select(item => item.IdUsuario).Distinct().ToList();
            var orgaoResponsavel = new CacheOrgaoResponsavel(_idiomaCorrente.Id, ids);

            foreach (var participacao in relatorio)
            {
                //Converte o tempo de HH:MM para um valor Double no padrão HH.ss Ex: 8:30 = 8.5
                var cargaHora = Convert.ToDouble(participacao.CargaHoraria.Split(':')[0]);
                var cargaMinuto = Convert.ToDouble(participacao.CargaHoraria.Split(':')[1]) / 60;
                var tempoTotal = cargaHora + cargaMinuto;

                var linhaEscrita = new List<object>();

                linhaEscrita.AddRange(new object[]
                {
                        participacao.IdCurso,
                        participacao.CursoNome,
                        participacao.CategoriasCurso,
                        participacao.CompetenciasCurso,
                        participacao.CursoOrigem,
                        participacao.CursoTipo,
                        participacao.CargaHoraria,
                        tempoTotal,
                        participacao.Aula,
                        participacao.Turma,
                        participacao.Data,
                        participacao.Instituicao,
                        participacao.Documento,
                        participacao.Email,
                        participacao.Matricula,
                        participacao.Nome,
                        participacao.Situacao,
                    });

                // Missing levels and the literal text null become empty cells, so every row keeps
                // the same width and the trailing values stay in their columns.
                for (int i = 0; i < qtdDepartamentoNiveis; i++)
                {
                    if (!participacao.DepartamentoNiveis.Any() || participacao.DepartamentoNiveis.Count() <= i)
                        linhaEscrita.Add("");
                    else if (participacao.DepartamentoNiveis[i] == "null")
                        linhaEscrita.Add("");
                    else linhaEscrita.Add(participacao.DepartamentoNiveis[i]);
                }

                linhaEscrita.AddRange(new object[]
                {
                        participacao.Empresa,
                        participacao.Unidade,
                        participacao.CargoNivel,
                        participacao.Cargo,
                        participacao.Sexo,
                        participacao.Admissao,
                        participacao.PublicoAlvo,
                        orgaoResponsavel.ObtenhaOrgaoResponsavel(participacao.IdUsuario),
                        participacao.NomeDoLider,
                        participacao.DocumentoDoLider,
                        participacao.EmailDoLider,
                        participacao.MatriculaDoLider,
                        participacao.Presenca,
                        participacao.Justificativa,
                        participacao.Reciclagem,
                        participacao.MediaPreTeste,
                        participacao.MediaPosTeste,
                        participacao.PesquisaDeReacao,
                    });

                // Rows.Add takes the values in column order, so the order of the two AddRange
                // blocks and the level loop fixes each value's column.
                dtParticipacao.Rows.Add(linhaEscrita.ToArray());
            }

            // An empty report writes one blank row.
            if (!relatorio.Any())
                dtParticipacao.Rows.Add();

            worksheet.Cells[RelatorioCursoPresencial.Listagem].LoadFromDataTable(dtParticipacao, false);

            // Bolds the column F cell just below the data.
            worksheet.Cells[$"F{dtParticipacao.Rows.Count + 5}"].Style.Font.Bold = true;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// One row per learner and lesson that has video records in the period. The latest video
        /// record of each lesson group supplies the learner data. The learner's full lesson group
        /// supplies the video counts and the completion date, and the course group decides
        /// mandatory or voluntary. Class and agenda date are not set, so those cells stay empty.
        /// </summary>
        private List<RelUsuariosDTO> ObterAbaParticipacaoOnline(FiltrosRelatorioCursosDTO filtros)
        {
            IIdioma idiomaCorrente = _idiomaCorrente;

            // The records come from ObterDadosDosUsuariosAbaParticipacaoVideo, which does not
            // restrict them to video; the restriction is the IdVideoAula test below.
            List<IRelatorioCursoPresencialUsuarios> dadosDosUsuarios = ObterDadosDosUsuariosAbaParticipacaoVideo(filtros).ToList();

            // Grouped by lesson and learner, not by video, so several videos of one lesson make a
            // single row. Only records with a video id take part here.
            var registrosDeVideoAgrupadosPorAula = dadosDosUsuarios
                .Where(x => x.IdVideoAula.HasValue)
                .GroupBy(x => new { x.IdAula, x.IdUsuario })
                .ToList();

            // One group per course and learner, read only to decide between mandatory and
            // voluntary.
            var dadosDosUsuariosAgrupadosPorCurso = dadosDosUsuarios
                .GroupBy(x => new { x.IdCurso, x.IdUsuario })
                .ToList();

            // Same key over every record with a lesson id, video or not; the row's counts and
            // completion date come from this wider group. A video record without a lesson id finds
            // no group here, and First throws.
            var dadosDosUsuariosAgrupadosPorAula = dadosDosUsuarios
                .Where(x => x.IdAula.HasValue)
                .GroupBy(x => new { x.IdAula, x.IdUsuario })
                .ToList();

            // Picks the record with the group's maximum DataDoRegistro; when several share that
            // date, the first in group order wins, and all records with that date are kept for the
            // language fallbacks. Totals count distinct video ids: records over videos 1, 2 and 2,
            // plus one without a video, give 2 videos. If only video 2 is ever watched, the row
            // shows 1 of 2, or 50%.
            return (from usuario in registrosDeVideoAgrupadosPorAula
                        .Select(x => x.First(y => y.DataDoRegistro == x.Max(z => z.DataDoRegistro)))
                        .ToList()
                    let grupoNaAula = dadosDosUsuariosAgrupadosPorAula
                        .First(x => x.Key.IdUsuario == usuario.IdUsuario && x.Key.IdAula == usuario.IdAula)
                    let grupoNoCurso = dadosDosUsuariosAgrupadosPorCurso
                        .First(x => x.Key.IdCurso == usuario.IdCurso && x.Key.IdUsuario == usuario.IdUsuario)
                    let ultimosRegistrosDoUsuarioNaAula = grupoNaAula
                        .Where(x => x.DataDoRegistro == usuario.DataDoRegistro)
                        .ToList()
                    let ultimoRegistroDoUsuarioNaAula = grupoNaAula
                        .First(x => x.DataDoRegistro == usuario.DataDoRegistro)
                    let totalDeVideos = grupoNaAula
                        .Where(x => x.IdVideoAula.HasValue)
                        .Select(x => x.IdVideoAula)
                        .Distinct()
                        .Count()
                    let videosAssistidos = grupoNaAula
                        .Where(x => x.StatusNaVideoAula == VideoAulaUsuarioStatus.Assistido)
                        .Select(x => x.IdVideoAula)
                        .Distinct()
                        .Count()
                    let categoriasCurso = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id)
                                           ?? ultimosRegistrosDoUsuarioNaAula.First()).CategoriasCursoConcatenadas
                    let competenciasCurso = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id)
                                             ?? ultimosRegistrosDoUsuarioNaAula.First()).CompetenciasCursoConcatenadas
                    select new RelUsuariosDTO
                    {
                        // Categories, competences and job level are trimmed by two characters only
                        // when they contain a comma. For example, "A, B, " becomes "A, B", while a
                        // value with no comma is kept as it is. Text fields prefer the latest
                        // record in the current language and otherwise fall back to the first
                        // latest record. Origin and lesson title take the first non-null value;
                        // a course without origins leaves the origin empty. Company, board,
                        // department, unit and job fall back once more, to any non-null value and
                        // then to the first record. Progress uses integer division: 3 of 7 videos
                        // gives 300 / 7 = 42, shown as "42%". Zero videos shows "0%" and avoids
                        // dividing by zero. The completion date comes from the first Concluido row
                        // in group order, which is not necessarily the earliest one. PublicoAlvo
                        // is "obrigatorio" if any of the learner's rows in the course is
                        // mandatory. NumeroRodada defaults to 1 and Rodada to "atual" when the
                        // values are absent. Rows are finally sorted by course name, lesson and
                        // learner name.
                        IdCurso = usuario.IdCurso,
                        CategoriasCurso = categoriasCurso != null
                            ? (categoriasCurso.Contains(",") ? categoriasCurso.Substring(0, categoriasCurso.Length - 2) : categoriasCurso)
                            : string.Empty,
                        CompetenciasCurso = competenciasCurso != null
                            ? (competenciasCurso.Contains(",") ? competenciasCurso.Substring(0, competenciasCurso.Length - 2) : competenciasCurso)
                            : string.Empty,
                        CargoNivel = !string.IsNullOrEmpty(usuario.CargoNivelUsuario)
                            ? (usuario.CargoNivelUsuario.Contains(",") ? usuario.CargoNivelUsuario.Substring(0, usuario.CargoNivelUsuario.Length - 2) : usuario.CargoNivelUsuario)
                            : string.Empty,
                        CursoNome = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id)
                                     ?? ultimosRegistrosDoUsuarioNaAula.First()).TituloDoCurso,
                        CursoOrigem = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null)
                                       ?? ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.OrigensConcatenadas != null))?.OrigensConcatenadas,
                        CursoTipo = usuario.TipoDoCurso == CursoPresencialTipo.Presencial
                            ? ObterResource("cursoPresencial")
                            : usuario.TipoDoCurso == CursoPresencialTipo.Hibrido
                                ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar")
                                : ObterResource("Webinar"),
                        CursoTipoTurma = ObterResource("Webinar"),
                        CargaHoraria = CargaHorariaExtensions.ObterCargaHorariaNoFormatoHHmm(usuario.CargaHorariaDoCurso.ToString("F2")),
                        Aula = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDaAula != null)
                                ?? ultimosRegistrosDoUsuarioNaAula.First(x => x.TituloDaAula != null)).TituloDaAula,
                        Instituicao = usuario.Instituicao,
                        Documento = usuario.Documento,
                        Email = usuario.Email,
                        Matricula = usuario.Matricula,
                        Nome = usuario.NomeDoUsuario,
                        Situacao = ObterStatusDoUsuario(usuario.Status),
                        Empresa = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaEmpresa != null)
                                   ?? ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDaEmpresa != null)
                                   ?? ultimosRegistrosDoUsuarioNaAula.First()).NomeDaEmpresa,
                        Diretoria = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaDiretoria != null)
                                     ?? ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDaDiretoria != null)
                                     ?? ultimosRegistrosDoUsuarioNaAula.First()).NomeDaDiretoria,
                        Departamento = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoDepartamento != null)
                                        ?? ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDoDepartamento != null)
                                        ?? ultimosRegistrosDoUsuarioNaAula.First()).NomeDoDepartamento,
                        Unidade = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaUnidade != null)
                                   ?? ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDaUnidade != null)
                                   ?? ultimosRegistrosDoUsuarioNaAula.First()).NomeDaUnidade,
                        Cargo = (ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoCargo != null)
                                 ?? ultimosRegistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDoCargo != null)
                                 ?? ultimosRegistrosDoUsuarioNaAula.First()).NomeDoCargo,
                        Sexo = usuario.Sexo.HasValue
                            ? (usuario.Sexo == Sexo.Masculino ? ObterResource("masculino") : ObterResource("feminino"))
                            : "",
                        Admissao = usuario.DataDeAdmissao.ToShortDateString(),
                        PublicoAlvo = grupoNoCurso.Any(x => x.Publico == CursoUsuarioPublico.Obrigatorio)
                            ? ObterResource("obrigatorio")
                            : ObterResource("voluntario"),
                        TotalVideos = totalDeVideos,
                        VideosAssistidos = videosAssistidos,
                        Andamento = string.Format("{0:N0}%", totalDeVideos == 0 ? 0 : videosAssistidos * 100 / totalDeVideos),
                        UltimoAcesso = usuario.DataDoRegistro.ToShortDateString(),
                        Conclusao = grupoNaAula.Any(x => x.StatusNaAulaVideo == AulaUsuarioSatus.Concluido)
                            ? grupoNaAula.First(x => x.StatusNaAulaVideo == AulaUsuarioSatus.Concluido).DataDoRegistro.ToShortDateString()
                            : string.Empty,
                        MediaPreTeste = string.Format("{0:n}", ultimoRegistroDoUsuarioNaAula.MediaPreNoCurso ?? 0m),
                        MediaPosTeste = string.Format("{0:n}", ultimoRegistroDoUsuarioNaAula.MediaPosNoCurso ?? 0m),
                        PesquisaDeReacao = usuario.StatusDasPesquisasNaAula == PesquisasUsuarioStatus.Concluido
                            ? ObterResource("Concluido")
                            : usuario.StatusDasPesquisasNaAula == PesquisasUsuarioStatus.EmAberto
                                ? ObterResource("emAberto")
                                : ObterResource("NA"),
                        NomeDoLider = usuario.NomeDoLider,
                        DocumentoDoLider = usuario.DocumentoDoLider,
                        EmailDoLider = usuario.EmailDoLider,
                        MatriculaDoLider = usuario.MatriculaDoLider,
                        DepartamentoNiveis = string.IsNullOrEmpty(usuario.DepartamentoNiveis)
                            ? new string[0]
                            : usuario.DepartamentoNiveis.Split('|'),
                        Rodada = usuario.EhHistorico.GetValueOrDefault(false) ? ObterResource("historico") : ObterResource("atual"),
                        NumeroRodada = usuario.Rodada.GetValueOrDefault(1)
                    })
                .OrderBy(x => x.CursoNome)
                .ThenBy(x => x.Aula)
                .ThenBy(x => x.Nome)
                .ToList();
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// User-level records for the online participation sheet. They use the same join and
        /// filters as the classroom query, including the second pass of the date bounds over the
        /// materialized list.
        /// </summary>
        private IEnumerable<IRelatorioCursoPresencialUsuarios> ObterDadosDosUsuariosAbaParticipacaoVideo(FiltrosRelatorioCursosDTO filtros)
        {
            var departamentos = filtros.Departamentos.Select(x => (int?)x).ToList();
            var unidades = filtros.Unidades.Select(x => (int?)x).ToList();
            
            var queryUsuarios = _servicoUsuariosQueOUsuarioPodeVerLms.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(filtros);
            
            var registros = (from usuario in queryUsuarios
                             from registro in _repositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy()
                             where (filtros.IdEmpresa == 0 || registro.IdEmpresa == filtros.IdEmpresa)
                                   && (!departamentos.Any() || departamentos.Contains(registro.IdDepartamento))
                                   && (!unidades.Any() || unidades.Contains(registro.IdUnidade))
                                   && (!filtros.PublicosAlvo.Any() || _repositorioPublicoAlvo.ObterTodosLazy()
                                           .Where(publicoAlvo => filtros.PublicosAlvo.Contains(publicoAlvo.Id))
                                           .Select(publicoAlvo => publicoAlvo.Hierarquia)
                                           .Any(x => registro.HierarquiaConsolidadaDoCurso.Contains(x)))
                                   && (!filtros.Cursos.Any() || filtros.Cursos.Contains(registro.IdCurso))
                                   && (!filtros.Origens.Any() || filtros.Origens.Contains(registro.IdOrigemDoCurso))
                                   && (filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= filtros.DataRealiazacaoDe)
                                   && (filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= filtros.DataRealiazacaoAte)
                                   && usuario.Id == registro.IdUsuario
                             select registro).ToList();

            if (filtros.DataRealiazacaoDe != null)
            {
                registros = registros.Where(registro => registro.DataDoRegistro >= filtros.DataRealiazacaoDe).ToList();
            }
            
            if (filtros.DataRealiazacaoAte != null)
            {
                registros = registros.Where(registro => registro.DataDoRegistro <= filtros.DataRealiazacaoAte).ToList();
            }

            return registros;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : Interfaces.IExportarCursoPresencial
    {

        /// <summary>
        /// Writes the online participation rows from A5. Column 0 is typed int for the course id
        /// and column 7 double for the decimal workload; the rest are text. Each row holds 18
        /// leading values, one value per department level and 19 trailing values. Here the leader's
        /// document, email and registration come before the leader's name.
        /// </summary>
        private void PreencherAbaParticipacaoOnline(ExcelWorksheet worksheet, List<RelUsuariosDTO> relatorio)
        {
            int numColunas = worksheet.Dimension.End.Column; //total of columns
            var qtdNiveisDepartamento = relatorio.Any(x => x.DepartamentoNiveis.Any()) ? relatorio.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0; //Retorna quantidade de Organograma Nivel

            DataTable table = new DataTable();
            for (int i = 0; i < numColunas; i++)
            {
                if (i.Equals(0))
                {
                    table.Columns.Add(String.Format("Coluna_{0}", i), typeof(int));
                }
                else if (i.Equals(7))
                {
                    table.Columns.Add(String.Format("Coluna_{0}", i), typeof(Double));
                }
                else
                {
                    table.Columns.Add(String.Format("Coluna_{0}", i), typeof(string));
                }
            }

            foreach (var usuario in relatorio)
            {
                // HH:mm to hours: 00:20 gives 0 + 20/60, about 0.33.
                double horas = Convert.ToDouble(usuario.CargaHoraria.Split(':')[0]);
                double minutos = Convert.ToDouble(usuario.CargaHoraria.Split(':')[1]) / 60;
                double cargaHorariaEmHoras = horas + minutos;
                var linha = new List<object>();
                linha.AddRange(new object[]
                {
                usuario.IdCurso,
                usuario.CursoNome,
                usuario.CategoriasCurso,
                usuario.CompetenciasCurso,
                usuario.CursoOrigem,
                usuario.CursoTipo,
                usuario.CargaHoraria,
                cargaHorariaEmHoras,
                usuario.Aula,
                usuario.Turma,
                usuario.CursoTipoTurma,
                usuario.Data,
                usuario.Instituicao,
                usuario.Documento,
                usuario.Email,
                usuario.Matricula,
                usuario.Nome,
                usuario.Situacao
                });

                // Missing levels and the literal null text become empty cells, so every row keeps
                // the same length.
                for (var i = 0; i < qtdNiveisDepartamento; i++)
                {
                    if (!usuario.DepartamentoNiveis.Any() || usuario.DepartamentoNiveis.Length <= i)
                    {
                        linha.Add("");
                    }
                    else
                    {
                        if (usuario.DepartamentoNiveis[i] == "null")
                        {
                            linha.Add("");
                        }
                        else
                        {
                            linha.Add(usuario.DepartamentoNiveis[i]);
                        }
                    }
                }


                linha.AddRange(new object[]
                {
                usuario.Empresa,
                usuario.Unidade,
                usuario.CargoNivel,
                usuario.Cargo,
                usuario.Sexo,
                usuario.Admissao,
                usuario.PublicoAlvo,
                usuario.DocumentoDoLider,
                usuario.EmailDoLider,
                usuario.MatriculaDoLider,
                usuario.NomeDoLider,
                usuario.TotalVideos.ToString(),
                usuario.VideosAssistidos.ToString(),
                usuario.Andamento,
                usuario.UltimoAcesso,
                usuario.Conclusao,
                usuario.MediaPreTeste,
                usuario.MediaPosTeste,
                usuario.PesquisaDeReacao
                });

                table.Rows.Add(linha.ToArray());
            }

            // An empty report writes one blank row.
            if (!relatorio.Any())
            {
                table.Rows.Add(new object[0]);
            }

            worksheet.Cells[RelatorioCursoPresencial.Listagem].LoadFromDataTable(table, false);
            // Bolds the column F cell just below the data.
            worksheet.Cells[$"F{table.Rows.Count + 5}"].Style.Font.Bold = true;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
	public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
	{
		/// <summary>
		/// Builds one row per learner per course for the consolidated participation sheet, sorted
		/// by course name and then learner name. An empty source gives an empty list. A group
		/// without agenda records, or a course without origins, leaves the job level, the
		/// conclusion date or the origin empty.
		/// </summary>
		private List<RelUsuariosDTO> ObterAbaParticipacaoConsolidada(FiltrosRelatorioCursosDTO filtros)
		{
			// Captured by the text fallbacks below, which prefer a record in this language.
			var idiomaCorrente = _idiomaCorrente;
			// Reuses the trainings query, so SomenteUltimaRodada applies here as well. Only agenda
			// and video records count, grouped by course and learner. A group stays when any
			// record is mandatory or any status differs from NaoInscrito: a voluntary learner
			// whose records are all NaoInscrito is dropped, while a mandatory one with the same
			// records stays.
			var dadosDosUsuarios = ObterDadosDosUsuariosAbaTreinamentos(filtros)
				.Where(x => x.IdAgenda.HasValue || x.IdVideoAula.HasValue)
				.GroupBy(x => new { x.IdCurso, x.IdUsuario })
				.Where(x => x.Any(y => y.Publico == CursoUsuarioPublico.Obrigatorio || y.StatusNoCurso != CursoUsuarioStatus.NaoInscrito))
				.ToList();

			// In each group, the record with the latest date drives every status. The course type
			// is Presencial or Video only when every record agrees, and Hibrido otherwise. When
			// the latest status is Concluido, the conclusion date is the agenda date of the
			// group's first agenda record. Deadlines add days to it, and renewal and expiry add
			// months: conclusion D with ExpiraEm 12 and InicioPeriodoRenovacao 10 gives renewal at
			// D plus 10 months and expiry at D plus 12. StatusGeral checks in order: failed post
			// test, concluded, pending effectiveness, in progress, to start, not enrolled.
			return dadosDosUsuarios
				.Select(x => x.First(y => y.DataDoRegistro == x.Max(z => z.DataDoRegistro)))
				.ToList()
				.Select(usuario => new
				{
					usuario,
					grupo = dadosDosUsuarios.First(x => x.Key.IdCurso == usuario.IdCurso && x.Key.IdUsuario == usuario.IdUsuario)
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					tipo = c.grupo.All(x => x.TipoDoCurso == CursoPresencialTipo.Presencial)
						? CursoPresencialTipo.Presencial
						: c.grupo.All(x => x.TipoDoCurso == CursoPresencialTipo.Video)
							? CursoPresencialTipo.Video
							: CursoPresencialTipo.Hibrido
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					ultimosRegistrosDoUsuarioNaAgenda = c.grupo.Where(x => x.IdAgenda.HasValue).ToList()
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					c.ultimosRegistrosDoUsuarioNaAgenda,
					ultimosRegistrosDoUsuarioNoCurso = c.grupo.ToList()
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					c.ultimosRegistrosDoUsuarioNaAgenda,
					c.ultimosRegistrosDoUsuarioNoCurso,
					dataConclusao = c.usuario.StatusNoCurso == CursoUsuarioStatus.Concluido
						? c.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault()?.DataDaAgenda
						: default(DateTime?)
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					c.ultimosRegistrosDoUsuarioNaAgenda,
					c.ultimosRegistrosDoUsuarioNoCurso,
					c.dataConclusao,
					categoriasCurso = string.IsNullOrEmpty(c.usuario.CategoriasCursoConcatenadas) ? string.Empty : c.usuario.CategoriasCursoConcatenadas.Substring(0, c.usuario.CategoriasCursoConcatenadas.Length - 2)
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					c.ultimosRegistrosDoUsuarioNaAgenda,
					c.ultimosRegistrosDoUsuarioNoCurso,
					c.dataConclusao,
					c.categoriasCurso,
					competenciasCurso = string.IsNullOrEmpty(c.usuario.CompetenciasCursoConcatenadas) ? string.Empty : c.usuario.CompetenciasCursoConcatenadas.Substring(0, c.usuario.CompetenciasCursoConcatenadas.Length - 2)
				})
				.Select(c => new RelUsuariosDTO
				{
					IdCurso = c.usuario.IdCurso,
					CategoriasCurso = c.categoriasCurso,
					CompetenciasCurso = c.competenciasCurso,
					CursoNome = (c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? c.ultimosRegistrosDoUsuarioNoCurso.First()).TituloDoCurso,
					CursoOrigem = (c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null) ?? c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.OrigensConcatenadas != null))?.OrigensConcatenadas,
					CursoTipo = c.tipo == CursoPresencialTipo.Presencial ? ObterResource("cursoPresencial") : c.tipo == CursoPresencialTipo.Hibrido ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar") : ObterResource("Webinar"),
					CursoTipoTurma = ObterResource("Webinar"),
					CargaHoraria = c.usuario.CargaHorariaDoCurso.ToString("F2").ObterCargaHorariaNoFormatoHHmm(),
					Instituicao = c.usuario.Instituicao,
					Documento = c.usuario.Documento,
					Email = c.usuario.Email,
					Matricula = c.usuario.Matricula,
					Nome = c.usuario.NomeDoUsuario,
					Situacao = ObterStatusDoUsuario(c.usuario.Status),
					Empresa = (c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaEmpresa != null) ??
					 c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDaEmpresa != null) ?? c.ultimosRegistrosDoUsuarioNoCurso.First()).NomeDaEmpresa,
					Diretoria = (c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaDiretoria != null) ??
					 c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDaDiretoria != null) ?? c.ultimosRegistrosDoUsuarioNoCurso.First()).NomeDaDiretoria,
					Departamento = (c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoDepartamento != null) ??
					 c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDoDepartamento != null) ?? c.ultimosRegistrosDoUsuarioNoCurso.First()).NomeDoDepartamento,
					Unidade = (c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaUnidade != null) ??
					 c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDaUnidade != null) ?? c.ultimosRegistrosDoUsuarioNoCurso.First()).NomeDaUnidade,
					CargoNivel = (c.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ??
					 c.ultimosRegistrosDoUsuarioNaAgenda.FirstOrDefault())?.CargoNivelUsuario,
					Cargo = (c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoCargo != null) ??
					 c.ultimosRegistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDoCargo != null) ?? c.ultimosRegistrosDoUsuarioNoCurso.First()).NomeDoCargo,
					Sexo = c.usuario.Sexo == Sexo.Masculino ? ObterResource("masculino") : c.usuario.Sexo != null ? ObterResource("feminino") : "",
					Admissao = c.usuario.DataDeAdmissao.ToShortDateString(),
					PublicoAlvo = c.grupo.Any(x => x.Publico == CursoUsuarioPublico.Obrigatorio) ? ObterResource("obrigatorio") : ObterResource("voluntario"),
					AulasTotal = c.usuario.QuantidadeDeAulas,
					AulasConclusaoPresencial = c.usuario.QtdAulasConcluidasPresencial,
					AulasConclusaoOnline = c.usuario.QtdAulasConcluidasVideo,
					CursoConclusao = c.usuario.PorcentagemDeConclusaoDoCurso.ToString("F2"),
					CursoStatus = c.usuario.StatusNoCurso == CursoUsuarioStatus.Reprovado ? ObterResource("reprovado") : c.usuario.StatusNoCurso == CursoUsuarioStatus.Dispensado ? ObterResource("dispensado") : c.usuario.StatusNoCurso == CursoUsuarioStatus.Concluido ? ObterResource("Concluido") : c.usuario.StatusNoCurso == CursoUsuarioStatus.Faltou ? ObterResource("faltou") : c.usuario.StatusNoCurso == CursoUsuarioStatus.EmAndamento ? ObterResource("emAndamento") : c.usuario.StatusNoCurso == CursoUsuarioStatus.Inscrito ? ObterResource("aIniciar") : c.usuario.StatusNoCurso == CursoUsuarioStatus.NaoPossuiNenhumConteudo ? ObterResource("Pendente") : c.usuario.StatusNoCurso == CursoUsuarioStatus.PreenchendoPre ? ObterResource("emAndamento") : ObterResource("naoInscrito"),
					CertificadoExpiraEm = !c.usuario.DataDeExpiracaoDoCertificado.HasValue ? ObterResource("NA") : c.usuario.DataDeExpiracaoDoCertificado.Value.ToShortDateString(),
					Reciclagem = string.Empty,
					MediaPreTeste = string.Format("{0:n}", c.usuario.MediaPreNoCurso.HasValue ? c.usuario.MediaPreNoCurso.Value : 0),
					MediaPosTeste = string.Format("{0:n}", c.usuario.MediaPosNoCurso.HasValue ? c.usuario.MediaPosNoCurso.Value : 0),
					PesquisaDeReacao = c.usuario.StatusDasPesquisasNoCurso == PesquisasUsuarioStatus.Concluido ? ObterResource("Concluido") : c.usuario.StatusDasPesquisasNoCurso == PesquisasUsuarioStatus.Dispensado ? ObterResource("dispensado") : c.usuario.StatusDasPesquisasNoCurso == PesquisasUsuarioStatus.EmAberto ? ObterResource("emAberto") : ObterResource("NA"),
					NomeDoLider = c.usuario.NomeDoLider,
					DocumentoDoLider = c.usuario.DocumentoDoLider,
					EmailDoLider = c.usuario.EmailDoLider,
					MatriculaDoLider = c.usuario.MatriculaDoLider,
					DepartamentoNiveis = string.IsNullOrEmpty(c.usuario.DepartamentoNiveis) ? new string[] {} : c.usuario.DepartamentoNiveis.Split('|'),
					ConcluidoEm = c.dataConclusao?.ToShortDateString(),
					PrazoUsuarioEficacia = c.dataConclusao?.AddDays(c.usuario.DiasEsperaPosCursoParticipante ?? 0).ToShortDateString(),
					PrazoGestorEficacia = c.dataConclusao?.AddDays(c.usuario.DiasEsperaPosCursoGestor ?? 0).ToShortDateString(),
					Rodada = c.usuario.EhHistorico == true ? ObterResource("historico") : ObterResource("atual"),
					NumeroRodada = c.usuario.Rodada ?? 1,
					MesesValidadeDoCertificado = c.usuario.ExpiraEm,
					InicioPeriodoRenovacao = c.usuario.InicioPeriodoRenovacao.HasValue ? c.dataConclusao?.AddMonths(c.usuario.InicioPeriodoRenovacao.Value).ToShortDateString() : null,
					ExpiraEm = c.usuario.ExpiraEm.HasValue ? c.dataConclusao?.AddMonths(c.usuario.ExpiraEm.Value).ToShortDateString() : null,
					CertificadoStatus = ObterSituacaoCertificado(c.usuario.ExpiraEm.HasValue ? c.dataConclusao?.AddMonths(c.usuario.ExpiraEm.Value) : null, c.usuario.InicioPeriodoRenovacao.HasValue ? c.dataConclusao?.AddMonths(c.usuario.InicioPeriodoRenovacao.Value) : null),
					StatusAvaliacaoPos = c.usuario.CursoPossuiAvaliacaoPos
						? c.usuario.StatusDasAvaliacoesCertPosNoCurso == PesquisasUsuarioStatus.Inscrito
							? ObterResource("aIniciar")
							: c.usuario.StatusDasAvaliacoesCertPosNoCurso == PesquisasUsuarioStatus.EmAndamento
								? ObterResource("emAndamento")
								: c.usuario.StatusDasAvaliacoesCertPosNoCurso ==
								  PesquisasUsuarioStatus.Concluido
									? ObterResource("concluida")
									: c.usuario.StatusDasAvaliacoesCertPosNoCurso ==
									  PesquisasUsuarioStatus.Reprovado
										? ObterResource("reprovado")
										: ObterResource("naoInscrito")
						: ObterResource("NA"),
					StatusAvaliacaoEficaciaUsuario = c.usuario.CursoPossuiAvaliacaoEficacia
						? c.usuario.StatusDasAvaliacoesEficaciaNoCurso ==
						  PesquisasUsuarioStatus.Inscrito
							? ObterResource("aIniciar")
							: c.usuario.StatusDasAvaliacoesEficaciaNoCurso ==
							  PesquisasUsuarioStatus.EmAndamento
								? ObterResource("emAndamento")
								: c.usuario.StatusDasAvaliacoesEficaciaNoCurso ==
								  PesquisasUsuarioStatus.Concluido
									? ObterResource("concluida")
									: c.usuario.StatusDasAvaliacoesEficaciaNoCurso ==
									  PesquisasUsuarioStatus.Reprovado
										? ObterResource("reprovado")
										: ObterResource("naoInscrito")
						: ObterResource("NA"),
					StatusAvaliacaoEficaciaGestor = c.usuario.CursoPossuiAvaliacaoEficacia
						? c.usuario.StatusDasAvaliacoesEficaciaGestorNoCurso ==
						  PesquisasUsuarioStatus.Inscrito
							? ObterResource("aIniciar")
							: c.usuario.StatusDasAvaliacoesEficaciaGestorNoCurso ==
							  PesquisasUsuarioStatus.EmAndamento
								? ObterResource("emAndamento")
								: c.usuario.StatusDasAvaliacoesEficaciaGestorNoCurso ==
								  PesquisasUsuarioStatus.Concluido
									? ObterResource("concluida")
									: c.usuario.StatusDasAvaliacoesEficaciaGestorNoCurso ==
									  PesquisasUsuarioStatus.Reprovado
										? ObterResource("reprovado")
										: ObterResource("naoInscrito")
						: ObterResource("NA"),
					StatusGeral =
								c.usuario.StatusDasAvaliacoesCertPosNoCurso == PesquisasUsuarioStatus.Reprovado
							? ObterResource("reprovado") :
							c.usuario.StatusNoCurso == CursoUsuarioStatus.Concluido &&
							   (!c.usuario.CursoPossuiAvaliacaoPos ||
								c.usuario.StatusDasAvaliacoesCertPosNoCurso ==
								PesquisasUsuarioStatus.Concluido)
							? ObterResource("Concluido")
							: c.usuario.StatusNoCurso == CursoUsuarioStatus.Concluido &&
							  c.usuario.CursoPossuiAvaliacaoEficacia
							  && (c.usuario.StatusDasAvaliacoesEficaciaNoCurso !=
								  PesquisasUsuarioStatus.Concluido
								  || c.usuario.StatusDasAvaliacoesEficaciaGestorNoCurso !=
								  PesquisasUsuarioStatus.Concluido)
							? ObterResource("ConcluidoComPendencias")
							: c.usuario.StatusNoCurso == CursoUsuarioStatus.EmAndamento ||
							  c.usuario.StatusNoCurso != CursoUsuarioStatus.Inscrito && c.usuario.StatusNoCurso != CursoUsuarioStatus.NaoInscrito &&
							  c.usuario.StatusDasAvaliacoesCertPosNoCurso !=
							  PesquisasUsuarioStatus.Concluido
							? ObterResource("emAndamento")
							: c.usuario.StatusNoCurso == CursoUsuarioStatus.Inscrito
								? ObterResource("aIniciar")
								: ObterResource("naoInscrito"),
					DataDeConclusao = c.usuario.StatusDasAvaliacoesCertPosNoCurso == PesquisasUsuarioStatus.Concluido
							? c.usuario?.DataConclusaoCurso.ToShortDateString()
							: "",
					IdUsuario = c.usuario.IdUsuario
				})
				.OrderBy(x => x.CursoNome)
				.ThenBy(x => x.Nome)
				.ToList();
		}
	}
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Writes the consolidated rows from A5. The 14 leading values put the levels in column 15,
        /// where PreencheAbaConsolidado inserted them, and 32 trailing values follow: 46 plus the
        /// level count in all. The two int columns, at 30 and 31 plus the level count, are the
        /// positions of the round number and the certificate validity months. Column 7 holds the
        /// decimal workload.
        /// </summary>
        private void PreencherAbaParticipacaoConsolidada(OfficeOpenXml.ExcelWorksheet worksheet, List<RelUsuariosDTO> relatorio)
        {
            var columnCount = worksheet.Dimension.End.Column;
            var columnNiveis = relatorio.Any(x => x.DepartamentoNiveis.Any()) ? relatorio.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0;
            var tabela = new DataTable();
            double cargaHorariaTotal;

            #region [ colunas ]

            for (var i = 0; i < columnCount; i++)
            {
                if (i.Equals(30 + columnNiveis) || i.Equals(31 + columnNiveis))
                    tabela.Columns.Add(string.Format("Coluna_{0}", i), typeof(int));
                else if (i.Equals(7))
                    tabela.Columns.Add(string.Format("Coluna_{0}", i), typeof(double));
                else
                    tabela.Columns.Add(string.Format("Coluna_{0}", i), typeof(string));
            }

            // The CacheOrgaoResponsavel is created once for all distinct user ids and asked once
            // per row.
            var lstIdsUsuario = relatorio.Select(item => item.IdUsuario).Distinct().ToList();
            var cache = new CacheOrgaoResponsavel(_idiomaCorrente.Id, lstIdsUsuario);

            #endregion

            relatorio.ForEach(item =>
            {
                // HH:mm to hours: 03:45 gives 3.75. cargaHorariaTotal is declared outside the
                // lambda and overwritten for each row before it is read.
                var horas = Convert.ToDouble(item.CargaHoraria.Split(':')[0]);
                var minutos = Convert.ToDouble(item.CargaHoraria.Split(':')[1]) / 60;
                cargaHorariaTotal = horas + minutos;

                var linha = new List<object>();

                linha.AddRange(new object[]{item.IdCurso, item.CursoNome, item.CategoriasCurso, item.CompetenciasCurso,
                    item.CursoOrigem, item.CursoTipo, item.CargaHoraria, cargaHorariaTotal, item.Instituicao, item.Documento, item.Email,
                    item.Matricula, item.Nome, item.Situacao});

                // A row with fewer levels than the first one gets empty cells, and the literal
                // null text also becomes empty.
                for (var i = 0; i < columnNiveis; i++)
                {
                    if (item.DepartamentoNiveis.Length <= i)
                        linha.Add("");
                    else if (item.DepartamentoNiveis[i] == "null")
                        linha.Add("");
                    else
                        linha.Add(item.DepartamentoNiveis[i]);
                }

                linha.AddRange(new object[]{item.Empresa, item.Unidade, item.CargoNivel, item.Cargo, item.Sexo,
                    item.Admissao, item.PublicoAlvo, cache.ObtenhaOrgaoResponsavel(item.IdUsuario), item.NomeDoLider, item.DocumentoDoLider, item.EmailDoLider, item.MatriculaDoLider,
                    item.AulasTotal.ToString(),item.ConcluidoEm, item.CursoConclusao,
                    item.Rodada, item.NumeroRodada, item.MesesValidadeDoCertificado, item.InicioPeriodoRenovacao,
                    item.ExpiraEm, item.CertificadoStatus, item.MediaPreTeste, item.MediaPosTeste, item.PesquisaDeReacao,
                    item.PrazoUsuarioEficacia, item.PrazoGestorEficacia, item.CursoStatus, item.StatusAvaliacaoPos,
                    item.StatusAvaliacaoEficaciaUsuario, item.StatusAvaliacaoEficaciaGestor, item.StatusGeral, item.DataDeConclusao });

                tabela.Rows.Add(linha.ToArray());
            });

            // An empty report writes one blank row.
            if (!relatorio.Any())
                tabela.Rows.Add();

            worksheet.Cells[RelatorioCursoPresencial.Listagem].LoadFromDataTable(tabela, false);
            // Bolds the column F cell just below the data.
            worksheet.Cells[string.Format("F{0}", tabela.Rows.Count + 5)].Style.Font.Bold = true;
        }

        /// <summary>
        /// Maps a user state to its localized label. SuporteEadcon, TrocaDeSenhaNecessaria and
        /// ForaDeTempoDeAcesso are shown as active, and any state not listed throws.
        /// </summary>
        private string ObterStatusDoUsuario(UsuarioStatus status)
        {
            switch (status)
            {
                case UsuarioStatus.Ativo:
                    return ObterResource("Ativo");

                case UsuarioStatus.Inativo:
                    return ObterResource("Inativo");

                case UsuarioStatus.Bloqueado:
                    return ObterResource("bloqueado");

                case UsuarioStatus.Demitido:
                    return ObterResource("demitido");

                case UsuarioStatus.SemConfirmacao:
                    return ObterResource("SemConfirmacao");

                case UsuarioStatus.SuporteEadcon:
                case UsuarioStatus.TrocaDeSenhaNecessaria:
                case UsuarioStatus.ForaDeTempoDeAcesso:
                    return ObterResource("Ativo");
            }

            throw new ArgumentOutOfRangeException("status");
        }

        /// <summary>
        /// Chooses the certificate label from its expiry and renewal-start dates, compared with
        /// today. No expiry, or a renewal start today or later, gives Ativo. A renewal start before
        /// today with an expiry today or later gives Renovar. An expiry before today gives
        /// expirado. The only case left, no renewal start with an expiry today or later, gives
        /// indisponivel. The consolidated sheet passes null for both dates when there is no
        /// conclusion date, which gives Ativo.
        /// </summary>
        private string ObterSituacaoCertificado(DateTime? dataExpiracaoCertificado, DateTime? dataInicioRenovacaoCertificado)
        {
            if (dataExpiracaoCertificado == null || (dataInicioRenovacaoCertificado != null && dataInicioRenovacaoCertificado >= DateTime.Today))
            {
                return ObterResource("Ativo");
            }

            if (dataInicioRenovacaoCertificado != null && dataInicioRenovacaoCertificado < DateTime.Today && dataExpiracaoCertificado != null && dataExpiracaoCertificado >= DateTime.Today)
            {
                return ObterResource("Renovar");
            }

            if (dataExpiracaoCertificado != null && dataExpiracaoCertificado < DateTime.Today)
            {
                return ObterResource("expirado");
            }

            return ObterResource("indisponivel");
        }

        /// <summary>
        /// Template positions: the sheet indexes, the title cell B1, the date cell K1, and A5,
        /// where every listing starts. The trainings, classes and classroom sheets all use index 1,
        /// each within its own template.
        /// </summary>
        internal class RelatorioCursoPresencial
        {
            public const int AbaTreinamentos = 1;
            public const int AbaTurmas = 1;
            public const int AbaParticipacaoPresencial = 1;
            public const int AbaParticipacaoOnline = 2;
            public const int AbaConsolidado = 3;
            public const string DataRelatorio = "K1";
            public const string Titulo = "B1";
            public const string Listagem = "A5";
        }

        /// <summary>
        /// One row shape shared by the three participation sheets. Each ObterAba method sets only
        /// the fields its sheet writes; the others keep their defaults, null for text and 0 for
        /// numbers.
        /// </summary>
        private class RelUsuariosDTO
        {
            public string CursoNome { get; set; }
            public string CursoOrigem { get; set; }
            public string CursoTipo { get; set; }
            public string CursoTipoTurma { get; set; }
            public int IdCurso { get; set; }
            public string CategoriasCurso { get; set; }
            public string CompetenciasCurso { get; set; }
            public string CargoNivel { get; set; }
            public string CargaHoraria { get; set; }
            public string Aula { get; set; }
            public string Instituicao { get; set; }
            public string Turma { get; set; }
            public string Data { get; set; }
            public string Documento { get; set; }
            public string Email { get; set; }
            public string Matricula { get; set; }
            public string Nome { get; set; }
            public string Situacao { get; set; }
            public string Empresa { get; set; }
            public string Diretoria { get; set; }
            public string Departamento { get; set; }
            public string Unidade { get; set; }
            public string Cargo { get; set; }
            public string Sexo { get; set; }
            public string Admissao { get; set; }
            public string PublicoAlvo { get; set; }
            public string Presenca { get; set; }
            public string Justificativa { get; set; }
            public string Reciclagem { get; set; }
            public string MediaPreTeste { get; set; }
            public string MediaPosTeste { get; set; }
            public string PesquisaDeReacao { get; set; }
            public int? IdLider { get; set; }
            public string NomeDoLider { get; set; }
            public string DocumentoDoLider { get; set; }
            public string EmailDoLider { get; set; }
            public string MatriculaDoLider { get; set; }
            /// <summary>
            /// Department levels split on the | character. Every producer assigns an array, empty
            /// when the source is null or empty, because the Preencher methods call Any on it.
            /// </summary>
            public string[] DepartamentoNiveis { get; set; }
            public int TotalVideos { get; set; }
            public int VideosAssistidos { get; set; }
            public string Andamento { get; set; }
            public string UltimoAcesso { get; set; }
            public string Conclusao { get; set; }
            public int AulasTotal { get; set; }
            public int AulasConclusaoPresencial { get; set; }
            public int AulasConclusaoOnline { get; set; }
            public string CursoConclusao { get; set; }
            public string CursoStatus { get; set; }
            public string CertificadoStatus { get; set; }
            public string CertificadoExpiraEm { get; set; }
            public string Rodada { get; set; }
            public int NumeroRodada { get; set; }
            public string ConcluidoEm { get; set; }
            public string PrazoUsuarioEficacia { get; set; }
            public string PrazoGestorEficacia { get; set; }
            public string ExpiraEm { get; set; }
            public string InicioPeriodoRenovacao { get; set; }
            public int? MesesValidadeDoCertificado { get; set; }
            public string StatusAvaliacaoPos { get; set; }
            public string StatusAvaliacaoEficaciaUsuario { get; set; }
            public string StatusAvaliacaoEficaciaGestor { get; set; }
            public string StatusGeral { get; set; }
            public string DataDeConclusao { get; set; }
            public int IdUsuario { get; set; }
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Returns a new ExportadorExcel on each call; the using block in Exportar disposes it once
        /// the bytes are taken.
        /// </summary>
        private ExportadorExcel GetNewExcelFile()
        {
            return new ExportadorExcel();
        }

        /// <summary>
        /// Builds the per-course sheets and then a separate certificates sheet, and returns the
        /// bytes of the workbook that holds them. Everything is derived from the rows in
        /// filtros, where one enrolment record can appear many times, once per lesson, class or log
        /// entry. Because of that, most counts deduplicate by course and user before they count
        /// anything.
        /// </summary>
        private byte[] Exportar(IRelatorioCursoPresencialFiltrosConsultas filtros, IRelatorioRegistroLog registro, IIdioma idiomaCorrente, string tamanho)
        {
            // Shortcuts to the collections of the filters object. Inscritos, aulas, avaliacoes and
            // turmas feed the course sheets, and certificados feeds the last sheet.
            var inscritos = filtros.Inscritos;
            var aulas = filtros.Aulas;
            var turmas = filtros.Turmas;
            var avaliacoes = filtros.Avaliacoes;
            var certificados = filtros.Certificados;

            // One group per course and learner. usuariosDoCurso takes each group's first record in
            // source order, so a learner is counted once per course, with that record's flags and
            // statuses.
            var usuariosAgrupados = inscritos
                .GroupBy(x => new { x.IdCurso, x.IdUsuario })
                .ToList();

            // A finer grouping for certificates: the key also holds the expiry period, the
            // historic flag, the certificate dates and both statuses. A learner with two
            // certificate periods therefore forms two groups, counting twice in the certificate
            // totals but once in usuariosUnicosCertificados.
            var certificadosAgrupados = inscritos
                .GroupBy(x => new { x.IdCurso, x.IdUsuario, x.CursoExpiraEm, x.EhHistorico, x.DataInicioRenovacaoCertificado, x.DataExpiracaoCertificado, x.StatusNoCursoPresencial, x.StatusNoCursoVideo })
                .ToList();

            // One entry per course, built from the Curso objects of the enrolment rows.
            // Institution, type, categories, workload and renewal flags come from the Curso with
            // the highest IdLog; title and origins prefer one in the current language. Video and
            // classroom counts read StatusNoCursoVideo and StatusNoCursoPresencial separately, so
            // one learner can count in both blocks. Averages use DefaultIfEmpty, so a course
            // without grades shows 0, and the 0.## format drops trailing zeros, giving 7.5 or 8.
            var cursos = (from cursoGrupo in inscritos.Select(s => s.Curso).GroupBy(x => x.IdCurso)
                          let ultimoRegistroDoCursoNoPeriodo = cursoGrupo.OrderByDescending(x => x.IdLog).First()
                          let gruposUsuariosDoCurso = usuariosAgrupados.Where(x => x.Key.IdCurso == cursoGrupo.Key).ToList()
                          let usuariosDoCurso = usuariosAgrupados.Where(x => x.Key.IdCurso == cursoGrupo.Key).Select(x => x.First()).ToList()
                          let quantidadeDeAulas = gruposUsuariosDoCurso.SelectMany(x => x).Where(x => x.IdAula.HasValue).Select(x => x.IdAula).Distinct().Count()
                          let quantidadeDeTurmas = gruposUsuariosDoCurso.SelectMany(x => x).Where(x => x.IdTurma.HasValue).Select(x => x.IdTurma).Distinct().Count()
                          let publicoAlvoObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio)
                          let publicoAlvoFaltante = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.NaoInscrito && x.StatusNoCursoVideo == CursoUsuarioStatus.NaoInscrito)
                          let inscritosVideo = usuariosDoCurso.Count(x => x.StatusNoCursoVideo != CursoUsuarioStatus.NaoInscrito)
                          let inscritosVideoObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoVideo != CursoUsuarioStatus.NaoInscrito)
                          let inscritosVideoVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoVideo != CursoUsuarioStatus.NaoInscrito)
                          let treinadosVideo = usuariosDoCurso.Count(x => x.StatusNoCursoVideo == CursoUsuarioStatus.Concluido)
                          let treinadosVideoObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoVideo == CursoUsuarioStatus.Concluido)
                          let treinadosVideoVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoVideo == CursoUsuarioStatus.Concluido)
                          let inscritosPresencial = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial != CursoUsuarioStatus.NaoInscrito)
                          let inscritosPresencialObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoPresencial != CursoUsuarioStatus.NaoInscrito)
                          let inscritosPresencialVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoPresencial != CursoUsuarioStatus.NaoInscrito)
                          let inscritosPresencialPendente = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Pendente)
                          let inscritosPresencialReprovado = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Reprovado)
                          let dispensados = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Dispensado)
                          let treinadosPresencial = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido)
                          let treinadosPresencialObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido)
                          let treinadosPresencialVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido)
                          let totalDeFaltas = usuariosDoCurso.Count(x => x.StatusNoCursoPresencial == CursoUsuarioStatus.Ausente)
                          let totalDeFaltasObrigatorio = usuariosDoCurso.Count(x => x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.Ausente)
                          let totalDeFaltasVoluntario = usuariosDoCurso.Count(x => !x.EhObrigatorio && x.StatusNoCursoPresencial == CursoUsuarioStatus.Ausente)
                          let mediaPre = usuariosDoCurso.Where(x => x.NotaPreTeste.HasValue).Select(x => x.NotaPreTeste.Value).DefaultIfEmpty().Average().ToString("0.##")
                          let mediaPos = usuariosDoCurso.Where(x => x.NotaPosTeste.HasValue).Select(x => x.NotaPosTeste.Value).DefaultIfEmpty().Average().ToString("0.##")
                          let pesquisaReacao = usuariosDoCurso.Where(x => x.NotaPesquisaReacao.HasValue).Select(x => x.NotaPesquisaReacao.Value).DefaultIfEmpty().Average().ToString("0.##")
                          let categoriasCurso = ultimoRegistroDoCursoNoPeriodo.Categorias
                          let competenciasCurso = ultimoRegistroDoCursoNoPeriodo.Competencias
                          let total = certificadosAgrupados.Count(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido &&
                                (!x.Key.DataInicioRenovacaoCertificado.HasValue || filtros.DataRealiazacaoAte <= x.Key.DataInicioRenovacaoCertificado))
                          let usuariosUnicosCertificados = certificadosAgrupados.Where(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido)
                                .Select(x => x.Key.IdUsuario).Distinct().Count()
                          let totalCertificadosAtivos = certificadosAgrupados.Count(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido && x.Key.EhHistorico == false &&
                                (filtros.DataRealiazacaoAte <= x.Key.DataInicioRenovacaoCertificado || !x.Key.DataExpiracaoCertificado.HasValue))
                          let totalCertificadosRenovacao = certificadosAgrupados.Count(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido && x.Key.EhHistorico == false &&
                                filtros.DataRealiazacaoAte <= x.Key.DataExpiracaoCertificado && filtros.DataRealiazacaoAte > x.Key.DataInicioRenovacaoCertificado && x.Key.DataExpiracaoCertificado.HasValue)
                          let totalCertificadosExpirados = certificadosAgrupados.Count(x => x.Key.IdCurso == cursoGrupo.Key && x.Key.StatusNoCursoPresencial == CursoUsuarioStatus.Concluido && x.Key.EhHistorico == false &&
                                filtros.DataRealiazacaoAte > x.Key.DataExpiracaoCertificado)
                          select new
                          {
                              // Certificate counts compare the filter's end date with each group's
                              // dates, and any comparison with a missing date is false. With the
                              // end date at day X, a group whose renewal starts at X + 10 and
                              // expires at X + 40 is active. One whose renewal started at X - 5
                              // and expires at X + 40 is in renewal, and one expiring at X - 1 is
                              // expired. Only groups whose EhHistorico is false enter these three
                              // counts.
                              IdCurso = cursoGrupo.Key,
                              TituloDoCurso = (cursoGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? cursoGrupo.First()).TituloDoCurso,
                              ultimoRegistroDoCursoNoPeriodo.Instituicao,
                              OrigensConcatenadas = (cursoGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null) ??
                                  cursoGrupo.FirstOrDefault(x => x.OrigensConcatenadas != null))?.OrigensConcatenadas,
                              TipoDoCurso = ultimoRegistroDoCursoNoPeriodo.TipoDoCurso == CursoPresencialTipo.Presencial ? ObterResource("cursoPresencial") :
                                  ultimoRegistroDoCursoNoPeriodo.TipoDoCurso == CursoPresencialTipo.Hibrido ? ObterResource("cursoPresencial") + " / " + ObterResource("Webinar") :
                                  ObterResource("Webinar"),
                              CategoriasCurso = categoriasCurso != null
                                  ? categoriasCurso.Contains(",")
                                  ? categoriasCurso.Substring(0, categoriasCurso.Length - 2)
                                  : categoriasCurso
                                  : string.Empty,
                              CompetenciasCurso = competenciasCurso != null
                                  ? competenciasCurso.Contains(",")
                                  ? competenciasCurso.Substring(0, competenciasCurso.Length - 2) : competenciasCurso
                                  : string.Empty,
                              CargaHoraria = ultimoRegistroDoCursoNoPeriodo.CargaHorariaDoCurso.ObterCargaHorariaNoFormatoHHmm(),
                              quantidadeDeAulas,
                              quantidadeDeTurmas,
                              publicoAlvoObrigatorio,
                              publicoAlvoFaltante,
                              inscritosVideo,
                              inscritosVideoObrigatorio,
                              inscritosVideoVoluntario,
                              treinadosVideo,
                              treinadosVideoObrigatorio,
                              treinadosVideoVoluntario,
                              inscritosPresencial,
                              inscritosPresencialObrigatorio,
                              inscritosPresencialVoluntario,
                              inscritosPresencialPendente,
                              inscritosPresencialReprovado,
                              dispensados,
                              treinadosPresencial,
                              treinadosPresencialObrigatorio,
                              treinadosPresencialVoluntario,
                              totalDeFaltas,
                              totalDeFaltasObrigatorio,
                              totalDeFaltasVoluntario,
                              mediaPre,
                              mediaPos,
                              pesquisaReacao,
                              PossuiRenovacao = ultimoRegistroDoCursoNoPeriodo.PossuiRenovacao ?? false ? ObterResource("sim") : ObterResource("nao"),
                              RealizacaoIlimitada = ultimoRegistroDoCursoNoPeriodo.RealizacaoIlimitada ?? false ? ObterResource("sim") : ObterResource("nao"),
                              QuantidadeDeDiasParaExpirar = ultimoRegistroDoCursoNoPeriodo.ExpiraEm?.ToString() ?? ObterResource("NA"),
                              PrazoDeRenovacao = ultimoRegistroDoCursoNoPeriodo.InicioPeriodoRenovacao?.ToString() ?? ObterResource("NA"),
                              total,
                              usuariosUnicosCertificados,
                              totalCertificadosAtivos,
                              totalCertificadosRenovacao,
                              totalCertificadosExpirados
                          })
                          .ToList();

            // indice counts the sheets claimed so far, so Worksheets[indice - 1] is the sheet
            // being written. criarCabecalho moves it forward, and the overflow branches step it
            // back.
            var indice = 0;
            // Only the first sheet written gets the logo and the header text; the flag is cleared
            // the first time criarCabecalho runs.
            var criarLogoCliente = true;

            // Limit for the sum of the values that WriteRow returns for listing and separator rows
            // since the last reset. The four listing loops compare against it before each row.
            var tamanhoMaximoArquivo = 95076888;
            var tamanhoArquivo = 0;

            using (var exporter = GetNewExcelFile())
            {
                // Course sheets follow the order of cursos, which is the order in which each
                // course id first appears in the enrolment rows.
                foreach (var cursoGrupo in cursos)
                {
                    // Claims the next sheet for this course and writes its summary row, with the
                    // caption row first when criaNomeTotais is true. The lambda is recreated for
                    // each course and captures indice and criarLogoCliente, so calls from the
                    // overflow branches update the same counters.
                    Action<bool> criarCabecalho = criaNomeTotais =>
                    {
                        // The new workbook has one worksheet; every later one is added here.
                        var sheet = indice < exporter.Workbook.Worksheets.Count ? exporter.Workbook.Worksheets[indice] : exporter.Workbook.Worksheets.Add("Planilha" + (indice + 1));
                        indice++;

                        // Sheet names keep at most the first 30 characters of the course title: a
                        // 40-character title keeps its first 30, and a 30-character one is kept
                        // whole. Excel limits sheet names to 31 characters.
                        sheet.Name = cursoGrupo.TituloDoCurso.Length >= 31 ? cursoGrupo.TituloDoCurso.Substring(0, 30) : cursoGrupo.TituloDoCurso;

                        sheet.Column(1).Width = 32.14;
                        sheet.Column(2).Width = 37.57;
                        sheet.Column(3).Width = 19.43;
                        sheet.Column(4).Width = 9.71;
                        sheet.Column(5).Width = 25.57;
                        sheet.Column(6).Width = 37.57;
                        sheet.Column(7).Width = 30.43;

                        if (criaNomeTotais)
                        {
                            // Captions for the summary row. They are written only on a course's
                            // first sheet, not on a sheet opened by the overflow branches.
                            exporter.WriteRow(sheet, new[]
                                             {
                                                ObterResource("tituloDoCurso"),
                                                ObterResource("instituicao"),
                                                ObterResource("origens"),
                                                ObterResource("tipoDeCurso"),
                                                ObterResource("categorias"),
                                                ObterResource("competencias"),
                                                ObterResource("cargaHoraria"),
                                                ObterResource("quantidadesDeAulas"),
                                                ObterResource("quantidadesDeTurmas"),
                                                ObterResource("participantes_obrigatorios_maisColaboradoresInsc"),
                                                ObterResource("aguardandoInscricao"),
                                                ObterResource("subtotal_inscritosVideo"),
                                                ObterResource("participantes_obrigatorios"),
                                                ObterResource("participantes_voluntarios"),
                                                ObterResource("treinados"),
                                                ObterResource("treinadosObrigatorios"),
                                                ObterResource("treinadosVoluntarios"),
                                                ObterResource("subtotal_inscritosPresencial"),
                                                ObterResource("participantes_obrigatorios"),
                                                ObterResource("participantes_voluntarios"),
                                                ObterResource("dentro_inscritosPresencialPendente"),
                                                ObterResource("reprovados"),
                                                ObterResource("quebraRelatorio_Dispensados"),
                                                ObterResource("LiberadosPorValidacao"),
                                                ObterResource("treinados"),
                                                ObterResource("treinadosObrigatorios"),
                                                ObterResource("treinadosVoluntarios"),
                                                ObterResource("ausentes"),
                                                ObterResource("ausentesObrigatorios"),
                                                ObterResource("ausentesVoluntarios"),
                                                $"{ObterResource("mediaPre")} ({ObterResource("mediaPosRealizacao")})",
                                                $"{ObterResource("mediaPosRealizacao")} ({ObterResource("mediaPosRealizacao")})",
                                                ObterResource("pesquisaReacao"),
                                                ObterResource("possuiRenovacao"),
                                                ObterResource("realizacaoIlimitada"),
                                                ObterResource("quantidadeDeDiasParaExpirar"),
                                                ObterResource("prazoDeRenovacao"),
                                                ObterResource("possuiRenovacao_totalDeCertificados"),
                                                ObterResource("usuariosUnicosCertificados"),
                                                ObterResource("certificadosAtivos"),
                                                ObterResource("emRenovacao"),
                                                ObterResource("expirados")
                                             }, false);
                        }

                        // This row always holds 42 values. The caption list above also holds 42
                        // entries, with some captions repeated, such as participants and trained,
                        // because they appear under both the video block and the classroom block.
                        // Nothing here counts those released by validation, so that column is 0.
                        exporter.WriteRow(sheet, new[]
                        {
                            cursoGrupo.TituloDoCurso,
                            cursoGrupo.Instituicao,
                            cursoGrupo.OrigensConcatenadas,
                            cursoGrupo.TipoDoCurso,
                            cursoGrupo.CategoriasCurso,
                            cursoGrupo.CompetenciasCurso,
                            cursoGrupo.CargaHoraria,
                            cursoGrupo.quantidadeDeAulas.ToString(),
                            cursoGrupo.quantidadeDeTurmas.ToString(),
                            cursoGrupo.publicoAlvoObrigatorio.ToString(),
                            cursoGrupo.publicoAlvoFaltante.ToString(),
                            cursoGrupo.inscritosVideo.ToString(),
                            cursoGrupo.inscritosVideoObrigatorio.ToString(),
                            cursoGrupo.inscritosVideoVoluntario.ToString(),
                            cursoGrupo.treinadosVideo.ToString(),
                            cursoGrupo.treinadosVideoObrigatorio.ToString(),
                            cursoGrupo.treinadosVideoVoluntario.ToString(),
                            cursoGrupo.inscritosPresencial.ToString(),
                            cursoGrupo.inscritosPresencialObrigatorio.ToString(),
                            cursoGrupo.inscritosPresencialVoluntario.ToString(),
                            cursoGrupo.inscritosPresencialPendente.ToString(),
                            cursoGrupo.inscritosPresencialReprovado.ToString(),
                            cursoGrupo.dispensados.ToString(),
                            "0",
                            cursoGrupo.treinadosPresencial.ToString(),
                            cursoGrupo.treinadosPresencialObrigatorio.ToString(),
                            cursoGrupo.treinadosPresencialVoluntario.ToString(),
                            cursoGrupo.totalDeFaltas.ToString(),
                            cursoGrupo.totalDeFaltasObrigatorio.ToString(),
                            cursoGrupo.totalDeFaltasVoluntario.ToString(),
                            cursoGrupo.mediaPre,
                            cursoGrupo.mediaPos,
                            cursoGrupo.pesquisaReacao,
                            cursoGrupo.PossuiRenovacao,
                            cursoGrupo.RealizacaoIlimitada,
                            cursoGrupo.QuantidadeDeDiasParaExpirar,
                            cursoGrupo.PrazoDeRenovacao,
                            cursoGrupo.total.ToString(),
                            cursoGrupo.usuariosUnicosCertificados.ToString(),
                            cursoGrupo.totalCertificadosAtivos.ToString(),
                            cursoGrupo.totalCertificadosRenovacao.ToString(),
                            cursoGrupo.totalCertificadosExpirados.ToString(),
                        });

                        // Runs once per workbook. AddImage receives column 15, and its result
                        // minus 13 becomes inicioColuna, so inicioColuna + 13 gives back the
                        // column AddImage returned. The header text goes to that column, or to
                        // column 15 (2 + 13) when the logo is missing or empty.
                        if (criarLogoCliente)
                        {
                            criarLogoCliente = false;
                            var inicioColuna = 2;

                            var logoCliente = filtros.ObterLogoCliente();
                            var cabecalhoRelatorio = filtros.ObterCabecalhoRelatorio();

                            if (logoCliente != null && logoCliente.Length > 0)
                            {
                                using (var arquivoLogoCliente = new MemoryStream(logoCliente))
                                {
                                    inicioColuna = exporter.AddImage(arquivoLogoCliente, sheet, inicioColuna + 13) - 13;
                                }
                            }

                            // Header text that is null, empty or only spaces is skipped.
                            if (cabecalhoRelatorio != null && cabecalhoRelatorio.Trim().Length > 0)
                            {
                                exporter.WriteText(sheet, cabecalhoRelatorio, inicioColuna + 13);
                            }
                        }
                    };

                    // Course summary, with captions, on a freshly claimed sheet.
                    criarCabecalho(true);

                    // The course's enrolment rows. The learner listing is written only when there
                    // is at least one.
                    var inscritosCurso = new { Inscritos = inscritos.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList() };

                    if (inscritosCurso.Inscritos.Count > 0)
                    {
                        // Enrolments are sorted by user name and handed to
                        // filters.InscritosPorStatus, whose result is the list written below.
                        var inscritosTela = filtros.InscritosPorStatus(inscritosCurso.Inscritos.OrderBy(x => x.UsuarioNome));
                        // Caption row of the learner listing, written on the current sheet.
                        exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                        {
                        ObterResource("Login"),
                        ObterResource("nomeColaborador"),
                        ObterResource("email"),
                        ObterResource("local"),
                        ObterResource("departamento"),
                        ObterResource("cargo"),
                        ObterResource("rehired"),
                        ObterResource("dataInscricao"),
                        ObterResource("dataConclusao"),
                        ObterResource("status"),
                        ObterResource("tipoEncerramentoTreinamento"),
                        ObterResource("feedbackFaltaObrigatorioDemandado"),
                        ObterResource("data_aprovacao"),
                        ObterResource("gestor"),
                        ObterResource("aprovado"),
                        ObterResource("notaCurso"),
                        ObterResource("pesquisaSatisfacao"),
                        ObterResource("certificado"),
                        ObterResource("dataValidadeCertificado"),
                        ObterResource("prazoParaRenovacao"),
                        ObterResource("dataUltimoCertificado"),
                        ObterResource("origens"),
                        ObterResource("tagCertificadosComValidade")
                        }, false);

                        criarLogoCliente = false;

                        foreach (var inscrito in inscritosTela)
                        {
                            // Checked before each learner row. A row that pushes the sum past the
                            // limit is still written on the current sheet, and only the next row
                            // triggers the overflow branch.
                            if (tamanhoArquivo >= tamanhoMaximoArquivo)
                            {
                                // Overflow: RemoveSheet is called with the current index, the
                                // index steps back, and criarCabecalho(false) claims a sheet at
                                // that index again, writing the course summary without captions.
                                // The sum then restarts at zero.
                                exporter.RemoveSheet(indice - 1);
                                indice--;
                                criarCabecalho(false);
                                criarLogoCliente = false;
                                tamanhoArquivo = 0;
                            }

                            // Dates prefer the class history and fall back to the course status
                            // start and end, or else NA. The closing column shows manual absence
                            // failure, then automatic absence failure, then a demanded feedback,
                            // and otherwise NA. Certificate validity starts at
                            // ValidadeCertificadoInicio or at the last certificate log date. Its
                            // end adds CursoExpiraEm days to ValidadeCertificadoInicio only, for
                            // example a start plus 30 days, in yyyy-MM-dd. The caption rows above
                            // add nothing to the limit sum.
                            tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                            inscrito.UsuarioLogin,
                            inscrito.UsuarioNome,
                            inscrito.UsuarioEmail,
                            inscrito.UsuarioLocal,
                            inscrito.UsuarioDepartamento,
                            inscrito.UsuarioCargo,
                            inscrito.UsuarioRehired?.ToString() ?? ObterResource("NA"),
                            (inscrito.TurmaHistorico?.DataInscricao ?? inscrito.UsuarioStatusCursoInicio)?.ToString() ?? ObterResource("NA"),
                            (inscrito.TurmaHistorico?.DataRealizadoAte ?? inscrito.UsuarioStatusCursoFim)?.ToString() ?? ObterResource("NA"),
                            inscrito.TurmaHistorico?.StatusTurmaUsuarioNome ?? inscrito.UsuarioStatusCursoNome ?? ObterResource("NA"),
                            inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaManual ? ObterResource("necessarioJustificarFalta") :
                                inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaAutomatica ? ObterResource("reprovadoPorFaltaAutomatica") :
                                inscrito.FeedbackFaltaObrigatorioDemandado == true ? ObterResource("participanteFoiDemandado") : ObterResource("NA"),
                            inscrito.DataAprovacao?.ToString() ?? ObterResource("NA"),
                            inscrito.UsuarioGestorNome,
                            inscrito.TurmaHistorico?.UsuarioAprovado?.ConverterParaEscolhe(ObterResource("sim"), ObterResource("nao")) ?? ObterResource("NA"),
                            inscrito.TurmaHistorico?.AlunoCursoNota ?? ObterResource("NA"),
                            inscrito.PesquisaSatisfacaoNota ?? ObterResource("NA"),
                            inscrito.ValidadeCertificadoInicio?.ToString("yyyy-MM-dd") ?? inscrito.UltimoLogCertificadoData?.ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                            inscrito.ValidadeCertificadoInicio?.AddDays(inscrito.CursoExpiraEm ?? 0).ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                            inscrito.RenovacaoProximoPrazoEm?.ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                            inscrito.UltimoLogCertificadoData?.ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                            inscrito.OrigensConcatenadas,
                            inscrito.TagString
                            });
                        }
                    }

                    // For each lesson of the course: a title line with the lesson and its closing
                    // date, a caption row, one row per enrolled learner, and a blank separator
                    // row.
                    var aulasCurso = new { Aulas = aulas.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList() };
                    if (aulasCurso.Aulas.Count > 0)
                    {
                        foreach (var aula in aulasCurso.Aulas)
                        {
                            // Lesson title and closing date, with the date in yyyy-MM-dd.
                            exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                            $"{ObterResource("aula")}: {aula.Aula}",
                            $"{ObterResource("dataEncerramentoCurso")}: {aula.DataCurso.ToString("yyyy-MM-dd")}"
                            }, false);

                            exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                ObterResource("nomeColaborador"),
                                ObterResource("Login"),
                                ObterResource("email"),
                                ObterResource("local"),
                                ObterResource("departamento"),
                                ObterResource("cargo"),
                                ObterResource("rehired"),
                                ObterResource("dataInscricao"),
                                ObterResource("dataConclusao"),
                                ObterResource("status"),
                                ObterResource("tipoEncerramentoTreinamento"),
                                ObterResource("feedbackFaltaObrigatorioDemandado"),
                                ObterResource("data_aprovacao"),
                                ObterResource("gestor")
                            }, false);

                            var aulaInscritos = new { aula.Inscritos };
                            if (aulaInscritos.Inscritos.Count > 0)
                            {
                                foreach (var inscrito in aulaInscritos.Inscritos)
                                {
                                    if (tamanhoArquivo >= tamanhoMaximoArquivo)
                                    {
                                        exporter.RemoveSheet(indice - 1);
                                        indice--;
                                        criarCabecalho(false);
                                        criarLogoCliente = false;
                                        tamanhoArquivo = 0;
                                    }

                                    // Lesson rows put the name before the login, as their caption
                                    // row does, and end with the manager's name.
                                    tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                                    {
                                        inscrito.UsuarioNome,
                                        inscrito.UsuarioLogin,
                                        inscrito.UsuarioEmail,
                                        inscrito.UsuarioLocal,
                                        inscrito.UsuarioDepartamento,
                                        inscrito.UsuarioCargo,
                                        inscrito.UsuarioRehired?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataInscricao ?? inscrito.UsuarioStatusCursoInicio)?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataRealizadoAte ?? inscrito.UsuarioStatusCursoFim)?.ToString() ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.StatusTurmaUsuarioNome ?? inscrito.UsuarioStatusCursoNome ?? ObterResource("NA"),
                                        inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaManual ? ObterResource("necessarioJustificarFalta") :
                                            inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaAutomatica ? ObterResource("reprovadoPorFaltaAutomatica") :
                                            inscrito.FeedbackFaltaObrigatorioDemandado == true ? ObterResource("participanteFoiDemandado") : ObterResource("NA"),
                                        inscrito.DataAprovacao?.ToString() ?? ObterResource("NA"),
                                        inscrito.UsuarioGestorNome,
                                    });
                                }
                            }

                            // The blank separator row counts toward the limit sum.
                            tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[] { "" });
                        }
                    }

                    // For each evaluation of the course, sorted by evaluation name: the same
                    // title, caption, rows and separator layout as the lessons.
                    var avaliacoesCurso = new { Avaliacoes = avaliacoes.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList() };
                    if (avaliacoesCurso.Avaliacoes.Count > 0)
                    {
                        foreach (var avaliacao in avaliacoesCurso.Avaliacoes.OrderBy(x => x.Avaliacao))
                        {
                            var retornoLinha = exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                $"{ObterResource("avaliacao")}: {avaliacao.Avaliacao}"
                            }, false);

                            exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                ObterResource("login"),
                                ObterResource("nomeColaborador"),
                                ObterResource("email"),
                                ObterResource("local"),
                                ObterResource("departamento"),
                                ObterResource("cargo"),
                                ObterResource("dataInscricao"),
                                ObterResource("dataConclusao"),
                                ObterResource("status"),
                                ObterResource("tipoEncerramentoTreinamento"),
                                ObterResource("feedbackFaltaObrigatorioDemandado"),
                                ObterResource("approved"),
                                ObterResource("data_aprovacao"),
                                ObterResource("manager"),
                                ObterResource("approvedGestorAlias"),
                                ObterResource("notaAlias")
                            }, false);

                            var avaliacaoInscritos = new { avaliacao.Inscritos };
                            if (avaliacaoInscritos.Inscritos.Count > 0)
                            {
                                foreach (var inscrito in avaliacaoInscritos.Inscritos)
                                {
                                    if (tamanhoArquivo >= tamanhoMaximoArquivo)
                                    {
                                        exporter.RemoveSheet(indice - 1);
                                        indice--;
                                        criarCabecalho(false);
                                        criarLogoCliente = false;
                                        tamanhoArquivo = 0;
                                    }

                                    // The grade prefers the class history. Otherwise, when the
                                    // last evaluation grade is a number equal to zero, the best
                                    // post-test log replaces it. Logs rank by a passed answer (2),
                                    // then unknown (1), then failed (0), and then by the highest
                                    // grade, so logs (true, 6), (true, 8) and (null, 9) give 8.
                                    // The chosen grade is also stored back into
                                    // inscrito.UltimoLogAvalicaoNota, which changes the input
                                    // object.
                                    tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                                    {
                                        inscrito.UsuarioLogin,
                                        inscrito.UsuarioNome,
                                        inscrito.UsuarioEmail,
                                        inscrito.UsuarioLocal,
                                        inscrito.UsuarioDepartamento,
                                        inscrito.UsuarioCargo,
                                        (inscrito.TurmaHistorico?.DataInscricao ?? inscrito.UsuarioStatusCursoInicio)?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataRealizadoAte ?? inscrito.UsuarioStatusCursoFim)?.ToString() ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.StatusTurmaUsuarioNome ?? inscrito.UsuarioStatusCursoNome ?? ObterResource("NA"),
                                        inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaManual ? ObterResource("necessarioJustificarFalta") :
                                            inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaAutomatica ? ObterResource("reprovadoPorFaltaAutomatica") :
                                            inscrito.FeedbackFaltaObrigatorioDemandado == true ? ObterResource("participanteFoiDemandado") : ObterResource("NA"),
                                        inscrito.TurmaHistorico?.UsuarioAprovado?.ConverterParaEscolhe(ObterResource("sim"), ObterResource("nao")) ?? ObterResource("NA"),
                                        inscrito.DataAprovacao?.ToString() ?? ObterResource("NA"),
                                        inscrito.UsuarioGestorNome,
                                        inscrito.ApprovedGestor ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.AlunoCursoNota ?? (!string.IsNullOrWhiteSpace(inscrito.UltimoLogAvalicaoNota) && Convert.ToDouble(inscrito.UltimoLogAvalicaoNota) == 0
                                            ? (inscrito.UltimoLogAvalicaoNota = inscrito.PosTesteAvaliacaoLogs.OrderByDescending(o => (int?)
                                                (o.AcertouAvaliacao == true ? 2 : o.AcertouAvaliacao == null ? 1 : 0)).ThenByDescending(o => o.Nota).FirstOrDefault()?.Nota.ToString()) : null) ?? ObterResource("NA")
                                    });
                                }
                            }

                            tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[] { "" });
                        }
                    }

                    // For each class of the course, with the same layout. Here the grade falls
                    // back from the class history to the last evaluation grade, or else NA.
                    var turmasCurso = new { Turmas = turmas.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList() };
                    if (turmasCurso.Turmas.Count > 0)
                    {
                        foreach (var turma in turmasCurso.Turmas)
                        {
                            var retornoLinha = exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                $"{ObterResource("turma")}: {turma.Turma}"
                            }, false);

                            exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                            {
                                ObterResource("nomeColaborador"),
                                ObterResource("Login"),
                                ObterResource("email"),
                                ObterResource("local"),
                                ObterResource("departamento"),
                                ObterResource("cargo"),
                                ObterResource("rehired"),
                                ObterResource("dataInscricao"),
                                ObterResource("dataConclusao"),
                                ObterResource("status"),
                                ObterResource("tipoEncerramentoTreinamento"),
                                ObterResource("feedbackFaltaObrigatorioDemandado"),
                                ObterResource("approved"),
                                ObterResource("data_aprovacao"),
                                ObterResource("manager"),
                                ObterResource("approvedGestorAlias"),
                                ObterResource("notaAlias")
                            }, false);

                            var turmaInscritos = new { turma.Inscritos };
                            if (turmaInscritos.Inscritos.Count > 0)
                            {
                                foreach (var inscrito in turmaInscritos.Inscritos)
                                {
                                    if (tamanhoArquivo >= tamanhoMaximoArquivo)
                                    {
                                        exporter.RemoveSheet(indice - 1);
                                        indice--;
                                        criarCabecalho(false);
                                        criarLogoCliente = false;
                                        tamanhoArquivo = 0;
                                    }

                                    tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[]
                                    {
                                        inscrito.UsuarioNome,
                                        inscrito.UsuarioLogin,
                                        inscrito.UsuarioEmail,
                                        inscrito.UsuarioLocal,
                                        inscrito.UsuarioDepartamento,
                                        inscrito.UsuarioCargo,
                                        inscrito.UsuarioRehired?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataInscricao ?? inscrito.UsuarioStatusCursoInicio)?.ToString() ?? ObterResource("NA"),
                                        (inscrito.TurmaHistorico?.DataRealizadoAte ?? inscrito.UsuarioStatusCursoFim)?.ToString() ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.StatusTurmaUsuarioNome ?? inscrito.UsuarioStatusCursoNome ?? ObterResource("NA"),
                                        inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaManual ? ObterResource("necessarioJustificarFalta") :
                                            inscrito.EncerramentoTipo == CursoEncerramentoTipo.ReprovadoPorFaltaAutomatica ? ObterResource("reprovadoPorFaltaAutomatica") :
                                            inscrito.FeedbackFaltaObrigatorioDemandado == true ? ObterResource("participanteFoiDemandado") : ObterResource("NA"),
                                        inscrito.TurmaHistorico?.UsuarioAprovado?.ConverterParaEscolhe(ObterResource("sim"), ObterResource("nao")) ?? ObterResource("NA"),
                                        inscrito.DataAprovacao?.ToString() ?? ObterResource("NA"),
                                        inscrito.UsuarioGestorNome,
                                        inscrito.ApprovedGestor ?? ObterResource("NA"),
                                        inscrito.TurmaHistorico?.AlunoCursoNota ?? inscrito.UltimoLogAvalicaoNota ?? ObterResource("NA")
                                    });
                                }
                            }

                            // The blank separator row counts toward the limit sum.
                            tamanhoArquivo += exporter.WriteRow(exporter.Workbook.Worksheets[indice - 1], new[] { "" });
                        }
                    }
                }

                //Cria planilha separada de certificados
                // The certificates get one sheet of the same workbook, named from a resource. Its
                // 15 column widths are set once and shared by every course block that follows.
                var sheetCertificado = exporter.Workbook.Worksheets.Add(ObterResource("certificados"));

                sheetCertificado.Column(1).Width = 32.14;
                sheetCertificado.Column(2).Width = 37.57;
                sheetCertificado.Column(3).Width = 32.14;
                sheetCertificado.Column(4).Width = 19.43;
                sheetCertificado.Column(5).Width = 9.71;
                sheetCertificado.Column(6).Width = 25.57;
                sheetCertificado.Column(7).Width = 37.57;
                sheetCertificado.Column(8).Width = 30.43;
                sheetCertificado.Column(9).Width = 19.43;
                sheetCertificado.Column(10).Width = 25.57;
                sheetCertificado.Column(11).Width = 32.14;
                sheetCertificado.Column(12).Width = 37.57;
                sheetCertificado.Column(13).Width = 32.14;
                sheetCertificado.Column(14).Width = 32.14;
                sheetCertificado.Column(15).Width = 32.14;

                // Certificate blocks follow the order of cursos, so they line up with the course
                // sheets.
                foreach (var cursoGrupo in cursos)
                {
                    // Certificates of this course; a course without any adds nothing to this
                    // sheet.
                    var certificadosCurso = certificados.Where(w => w.IdCurso == cursoGrupo.IdCurso).ToList();

                    // Se existem certificados
                    if (certificadosCurso.Count.ToString() != "0")
                    {
                        // The budget counter is reset and added to here, but it is never compared
                        // for the certificates, so certificate rows never start a new sheet.
                        tamanhoArquivo = 0;

                        // A caption row opens each course's block, so the sheet repeats the
                        // captions once for each course that has certificates.
                        tamanhoArquivo += exporter.WriteRow(sheetCertificado, new[]
                        {
                            ObterResource("tituloDoCurso"),
                            ObterResource("colaboradorNome"),
                            ObterResource("colaboradorLogin"),
                            ObterResource("email"),
                            ObterResource("citem_globalization_registrationDate"),
                            ObterResource("cargo"),
                            ObterResource("departamento"),
                            ObterResource("local"),
                            ObterResource("codigoDoCertificado"),
                            ObterResource("validade"),
                            ObterResource("cm_navigationmenu_management_id"),
                            ObterResource("nome"),
                            ObterResource("expiresOn"),
                            ObterResource("dataUltimaAtualizacao"),
                            ObterResource("prazoRenovacao")
                            });

                        foreach (var cursoCertificado in certificadosCurso)
                        {
                            // Validity starts at ValidadeCertificadoInicio, else at the last
                            // certificate log date, else NA. Dates written without a format use
                            // the current culture.
                            tamanhoArquivo += exporter.WriteRow(sheetCertificado, new[]
                            {
                                cursoGrupo.TituloDoCurso,
                                cursoCertificado.UsuarioNome,
                                cursoCertificado.UsuarioLogin,
                                cursoCertificado.UsuarioEmail,
                                cursoCertificado.UsuarioRegistroDataCriacao.ToString(),
                                cursoCertificado.UsuarioCargo,
                                cursoCertificado.UsuarioDepartamento,
                                cursoCertificado.UsuarioLocal,
                                cursoCertificado.Codigo,
                                cursoCertificado.ValidadeCertificadoInicio?.ToString("yyyy-MM-dd") ?? cursoCertificado.UltimoLogCertificadoData?.ToString("yyyy-MM-dd") ?? ObterResource("NA"),
                                cursoCertificado.CertificadoId.ToString(),
                                cursoCertificado.Nome,
                                cursoCertificado.DataExpiraCertificado.ToString(),
                                cursoCertificado.DataInicioRenovacaoCertificado.ToString(),
                                cursoCertificado.RenovacaoProximoPrazoEm?.ToString("yyyy-MM-dd") ?? ObterResource("NA")
                            }, false);
                        }
                    }
                }
                // The course sheets and the certificates sheet are turned into bytes together.
                return exporter.GetAsByteArray();
            }
        }
    }
}
