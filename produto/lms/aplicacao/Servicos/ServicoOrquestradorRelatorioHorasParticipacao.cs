/*
 * Reads a year's in-person and online participations from the course repositories and writes
 * counts, hours and costs into EPPlus worksheets. Each public method builds a user predicate with
 * ObterFiltroDeUsuarios, gets per-class or per-course aggregates from ObterTurmasPresenciais or
 * ObterCursosOnline, and writes them either as indicator cells in column B or as a table loaded at
 * A5. The methods share no state beyond the injected collaborators, so every call queries the
 * repositories again and the sheets can be filled in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.lms.aplicacao.Utilitarios;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.survey.dominio.Repositorios;
using OfficeOpenXml;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Fills the sheets of the participation (hours) report: the in-person, online and training
    /// indicators, and the consolidated views. In-person hours count only attended enrolments, online
    /// hours only completed records; a manager sees only his active team.
    /// </summary>
    public class ServicoOrquestradorRelatorioHorasParticipacao
    {
        /// <summary>
        /// Top-left cell of the per-training listing; tables are loaded without a header row, so
        /// the first data row lands on row 5.
        /// </summary>
        private const string ListagemTreinamentos = "A5";
        /// <summary>
        /// Same anchor for the per-user consolidated listings, used both on a given sheet and on
        /// the Treinamentos sheet.
        /// </summary>
        private const string ListagemConsolidado = "A5";
        /// <summary>
        /// Indicator values go in column B. Value i of EscrevaIndicadores is written at row 4 + i,
        /// so six indicators fill B4 to B9.
        /// </summary>
        private const int ColunaValorIndicador = 2;
        private const int LinhaPrimeiroIndicador = 4;

        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioAvaliacaoPesquisa _repositorioAvaliacaoPesquisa;
        private readonly IRepositorioAvaliacaoPesquisaResposta _repositorioAvaliacaoPesquisaResposta;
        private readonly IServicoDespesaTurma _servicoDespesaTurma;
        /// <summary>
        /// Its Sigla selects the culture of the Tipo labels in the training listing.
        /// </summary>
        private readonly IIdioma _idioma;

        public ServicoOrquestradorRelatorioHorasParticipacao(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IRepositorioIdioma repositorioIdioma, IRepositorioCursoPresencial repositorioCursoPresencial,
            IRepositorioCursoOnline repositorioCursoOnline, IRepositorioUsuario repositorioUsuario,
            IRepositorioAvaliacaoPesquisa repositorioAvaliacaoPesquisa,
            IRepositorioAvaliacaoPesquisaResposta repositorioAvaliacaoPesquisaResposta,
            IServicoDespesaTurma servicoDespesaTurma, IIdioma idioma)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioIdioma = repositorioIdioma;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioUsuario = repositorioUsuario;
            _repositorioAvaliacaoPesquisa = repositorioAvaliacaoPesquisa;
            _repositorioAvaliacaoPesquisaResposta = repositorioAvaliacaoPesquisaResposta;
            _servicoDespesaTurma = servicoDespesaTurma;
            _idioma = idioma;
        }

        /// <summary>
        /// Classes, participants, attendances, hours, investment and average satisfaction of the
        /// in-person classes, in column B from row 4.
        /// </summary>
        public void PreencherIndicadoresPresenciais(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros, int idIdioma,
            IQueryable<int> idsDosUsuariosRestritosPorPublico, bool possuiRestritosPorPublico)
        {
            // The predicate is built first, so every aggregate below counts the same set of users.
            var permitido = ObterFiltroDeUsuarios(filtros, idsDosUsuariosRestritosPorPublico, possuiRestritosPorPublico);
            var turmas = ObterTurmasPresenciais(filtros, permitido);
            // Notes are fetched only when there are classes, which avoids a repository call with
            // an empty id list. All answers of those classes are flattened into one list, so each
            // answer weighs the same whichever class it came from; notes 4, 5 and 4.5 average 4.5.
            var notas = turmas.Any()
                ? _repositorioAvaliacaoPesquisaResposta.ObterNotasPorTurma(turmas.Select(t => t.IdTurma)).SelectMany(n => n.Value).ToList()
                : new List<decimal>();

            // Values go to B4..B9 in argument order. Participants count each present user once
            // while attendances count every presence, so a user present in two classes adds 1 and
            // 2. Math.Round rounds to even at two places, and with no notes 0 is written because
            // Average of an empty list throws.
            EscrevaIndicadores(worksheet,
                turmas.Count,
                turmas.SelectMany(t => t.Presentes).Select(p => p.IdUsuario).Distinct().Count(),
                turmas.Sum(t => t.Presentes.Count),
                turmas.Sum(t => t.Horas),
                turmas.Sum(t => t.Investimento),
                notas.Any() ? Math.Round(notas.Average(), 2) : 0m);
        }

        /// <summary>
        /// Courses, participants, enrolments, completions, hours and investment of the online
        /// courses, in column B from row 4.
        /// </summary>
        public void PreencherIndicadoresOnline(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros,
            IQueryable<int> idsDosUsuariosRestritosPorPublico, bool possuiRestritosPorPublico)
        {
            // Same predicate rules as the in-person indicators.
            var permitido = ObterFiltroDeUsuarios(filtros, idsDosUsuariosRestritosPorPublico, possuiRestritosPorPublico);
            var cursos = ObterCursosOnline(filtros, permitido);

            // Order to B4..B9: courses, distinct users among allowed records, all allowed records,
            // completed records, hours and investment. Hours come only from completions, while
            // investment charges every allowed record.
            EscrevaIndicadores(worksheet,
                cursos.Count,
                cursos.SelectMany(c => c.Registros).Select(r => r.IdUsuario).Distinct().Count(),
                cursos.Sum(c => c.Registros.Count),
                cursos.Sum(c => c.Concluidos.Count),
                cursos.Sum(c => c.Horas),
                cursos.Sum(c => c.Investimento));
        }

        /// <summary>
        /// One row per in-person class and per online course: type, training, class, participants,
        /// hours and investment.
        /// </summary>
        public void PreencherIndicadoresTreinamentos(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros,
            IQueryable<int> idsDosUsuariosRestritosPorPublico, bool possuiRestritosPorPublico)
        {
            var permitido = ObterFiltroDeUsuarios(filtros, idsDosUsuariosRestritosPorPublico, possuiRestritosPorPublico);
            // Column types matter: Participantes is int, and Horas and Investimento are decimal,
            // so those cells load as numbers.
            var tabela = new DataTable();
            tabela.Columns.Add("Tipo", typeof(string));
            tabela.Columns.Add("Treinamento", typeof(string));
            tabela.Columns.Add("Turma", typeof(string));
            tabela.Columns.Add("Participantes", typeof(int));
            tabela.Columns.Add("Horas", typeof(decimal));
            tabela.Columns.Add("Investimento", typeof(decimal));

            // Both labels are read once, before the loops; a missing resource leaves the Tipo
            // column empty.
            var presencial = ObterResource("presenciais");
            // This queries the in-person participations again, because the indicator methods do
            // not pass their results here.
            foreach (var turma in ObterTurmasPresenciais(filtros, permitido))
            {
                tabela.Rows.Add(presencial, turma.Curso, turma.Turma, turma.Presentes.Count, turma.Horas, turma.Investimento);
            }

            var online = ObterResource("Online");
            foreach (var curso in ObterCursosOnline(filtros, permitido))
            {
                // Online courses have no class, hence the empty string, and their participant
                // count is every allowed record, not only completions.
                tabela.Rows.Add(online, curso.Curso, "", curso.Registros.Count, curso.Horas, curso.Investimento);
            }

            // With no rows the sheet is left as it was.
            if (tabela.Rows.Count > 0)
            {
                worksheet.Cells[ListagemTreinamentos].LoadFromDataTable(tabela, false);
            }
        }

        /// <summary>
        /// The hours of each member of the manager's team: name, registration, in-person hours,
        /// online hours and their total.
        /// </summary>
        public void PreenchaDadosHorasParticipacoesConsolidadoVisaoGestor(ExcelWorksheet worksheet, FiltrosRelatorioHorasParticipacoesDTO filtros)
        {
            var tabela = new DataTable();
            // Columns 0 and 1 hold name and registration as text, and 2 to 4 hold in-person,
            // online and total hours as decimals. The column names are never written because
            // headers are off.
            for (var coluna = 0; coluna < 5; coluna++)
            {
                tabela.Columns.Add($"Coluna_{coluna}", coluna < 2 ? typeof(string) : typeof(decimal));
            }

            PreenchaHorasPorUsuario(tabela, filtros);
            if (tabela.Rows.Count > 0)
            {
                worksheet.Cells[ListagemConsolidado].LoadFromDataTable(tabela, false);
            }
        }

        /// <summary>
        /// The hours of every participant on the "Treinamentos" sheet: name, registration, in-person
        /// hours, online hours and their total.
        /// </summary>
        public void PreencherDadosHorasParticipacoesConsolidado(ExcelWorkbook workbook, FiltrosRelatorioHorasParticipacoesDTO filtros, ArquivosUtil utilitarioDeArquivos)
        {
            // The table from ArquivosUtil must have five columns that accept the row shape added
            // by PreenchaHorasPorUsuario: two texts and three decimals.
            var tabela = utilitarioDeArquivos.ObtenhaDataTable(5);
            PreenchaHorasPorUsuario(tabela, filtros);
            if (tabela.Rows.Count > 0)
            {
                // The workbook must contain a sheet named Treinamentos.
                workbook.Worksheets["Treinamentos"].Cells[ListagemConsolidado].LoadFromDataTable(tabela, false);
            }
        }

        private void PreenchaHorasPorUsuario(DataTable tabela, FiltrosRelatorioHorasParticipacoesDTO filtros)
        {
            // No audience restriction applies here, so only the manager flag narrows the users.
            var permitido = ObterFiltroDeUsuarios(filtros, null, false);
            // Each presence yields the class CargaHoraria as in-person hours and 0 online.
            // IdUsuario.Value cannot fail because the predicate rejects null ids.
            var presenciais = ObterTurmasPresenciais(filtros, permitido).SelectMany(t => t.Presentes.Select(p => new { IdUsuario = p.IdUsuario.Value, p.NomeUsuario, p.Matricula, Presencial = t.CargaHoraria, Online = 0m }));
            // Online hours come only from completed records, one course CargaHoraria per
            // completion.
            var online = ObterCursosOnline(filtros, permitido).SelectMany(c => c.Concluidos.Select(r => new { IdUsuario = r.IdUsuario.Value, r.NomeUsuario, r.Matricula, Presencial = 0m, Online = c.CargaHoraria }));

            // Rows are merged per user and sorted by the name on that user's first entry, which
            // also supplies name and registration. A user present in two 8-hour classes who
            // completed one 4-hour course gets 16, 4 and 20.
            foreach (var usuario in presenciais.Concat(online).GroupBy(h => h.IdUsuario).OrderBy(h => h.First().NomeUsuario))
            {
                var horasPresenciais = usuario.Sum(h => h.Presencial);
                var horasOnline = usuario.Sum(h => h.Online);
                tabela.Rows.Add(usuario.First().NomeUsuario, usuario.First().Matricula, horasPresenciais, horasOnline, horasPresenciais + horasOnline);
            }
        }

        /// <summary>
        /// Whether a user's participation counts: only users the logged user may see when he is
        /// restricted by audience, and only his team when he asks as a manager.
        /// </summary>
        private Func<int?, bool> ObterFiltroDeUsuarios(FiltrosRelatorioHorasParticipacoesDTO filtros, IQueryable<int> idsDosUsuariosRestritosPorPublico, bool possuiRestritosPorPublico)
        {
            // Building the set enumerates the query once, instead of running it for every
            // participation checked.
            var restritos = possuiRestritosPorPublico ? new HashSet<int>(idsDosUsuariosRestritosPorPublico) : null;
            // A manager whose IdsLiderados is null gets an empty set, so none of his
            // participations count.
            var liderados = filtros.EhGestor ? new HashSet<int>(filtros.IdsLiderados ?? new List<int>()) : null;
            // A null user id never counts, and each set left null imposes no restriction.
            return idUsuario => idUsuario.HasValue
                                && (restritos == null || restritos.Contains(idUsuario.Value))
                                && (liderados == null || liderados.Contains(idUsuario.Value));
        }

        private List<TurmaPresencial> ObterTurmasPresenciais(FiltrosRelatorioHorasParticipacoesDTO filtros, Func<int?, bool> permitido)
        {
            // Participations of the year are grouped per class. Classes where no allowed user was
            // present are kept for non-managers, adding to the class count with zero hours, but
            // are dropped for a manager.
            return _repositorioCursoPresencial.ObterParticipacoes(filtros.Ano)
                .GroupBy(p => p.IdTurma)
                .Select(turma =>
                {
                    // Presente is nullable and only true counts, so null is treated as absent.
                    var presentes = turma.Where(p => permitido(p.IdUsuario) && p.Presente == true).ToList();
                    // Workload and titles come from the first participation of the class; a null
                    // workload counts as 0 hours.
                    var cargaHoraria = turma.First().CargaHoraria ?? 0;
                    // The per-person cost is fetched only for classes with someone present. An
                    // 8-hour class with 3 present and a cost of 100 gives Horas 24 and
                    // Investimento 300.
                    var custoPorPessoa = presentes.Any() ? _servicoDespesaTurma.ObtenhaCustoPorTurmaEMoedaUtilizada(turma.Key).Valor : 0;
                    return new TurmaPresencial
                    {
                        IdTurma = turma.Key,
                        Curso = turma.First().Curso,
                        Turma = turma.First().Turma,
                        CargaHoraria = cargaHoraria,
                        Presentes = presentes,
                        Horas = cargaHoraria * presentes.Count,
                        Investimento = custoPorPessoa * presentes.Count
                    };
                })
                .Where(turma => !filtros.EhGestor || turma.Presentes.Any())
                .ToList();
        }

        private List<CursoOnlineParticipado> ObterCursosOnline(FiltrosRelatorioHorasParticipacoesDTO filtros, Func<int?, bool> permitido)
        {
            // Participations of the year are grouped per course, and a course with no allowed
            // record is always dropped, whether or not the user is a manager.
            return _repositorioCursoOnline.ObterParticipacoes(filtros.Ano)
                .GroupBy(p => p.IdCurso)
                .Select(curso =>
                {
                    // Every allowed record counts as an enrolment, whatever its status.
                    var registros = curso.Where(p => permitido(p.IdUsuario)).ToList();
                    // Only the Concluido status counts as a completion.
                    var concluidos = registros.Where(r => r.Status == (int)CursoUsuarioStatus.Concluido).ToList();
                    // A 10-hour course costing 50 with 5 allowed records, 2 of them completed,
                    // gives Horas 20 and Investimento 250; a null workload or cost counts as 0.
                    var cargaHoraria = curso.First().CargaHoraria ?? 0;
                    return new CursoOnlineParticipado
                    {
                        Curso = curso.First().Curso,
                        CargaHoraria = cargaHoraria,
                        Registros = registros,
                        Concluidos = concluidos,
                        Horas = cargaHoraria * concluidos.Count,
                        Investimento = (curso.First().Custo ?? 0) * registros.Count
                    };
                })
                .Where(curso => curso.Registros.Any())
                .ToList();
        }

        /// <summary>
        /// Writes each value on its own row, so the argument order decides which indicator lands on
        /// which row.
        /// </summary>
        private static void EscrevaIndicadores(ExcelWorksheet worksheet, params object[] valores)
        {
            for (var indice = 0; indice < valores.Length; indice++)
            {
                worksheet.SetValue(LinhaPrimeiroIndicador + indice, ColunaValorIndicador, valores[indice]);
            }
        }

        private string ObterResource(string resourceName)
        {
            var resource = _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idioma.Sigla);
            // A missing resource or a null value gives an empty string instead of failing.
            return resource?.ResourceValue ?? string.Empty;
        }

        /// <summary>
        /// Aggregates of one in-person class; Horas and Investimento are already multiplied by the
        /// number present.
        /// </summary>
        private class TurmaPresencial
        {
            public int IdTurma { get; set; }
            public string Curso { get; set; }
            public string Turma { get; set; }
            public decimal CargaHoraria { get; set; }
            public List<ParticipacaoTurmaPresencialDTO> Presentes { get; set; }
            public decimal Horas { get; set; }
            public decimal Investimento { get; set; }
        }

        /// <summary>
        /// Aggregates of one online course: Registros holds all allowed records and Concluidos the
        /// completed subset.
        /// </summary>
        private class CursoOnlineParticipado
        {
            public string Curso { get; set; }
            public decimal CargaHoraria { get; set; }
            public List<ParticipacaoCursoOnlineDTO> Registros { get; set; }
            public List<ParticipacaoCursoOnlineDTO> Concluidos { get; set; }
            public decimal Horas { get; set; }
            public decimal Investimento { get; set; }
        }
    }
}
