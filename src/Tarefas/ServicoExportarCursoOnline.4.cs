using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.aplicacao.Produto.LMS.Interfaces.CursosOnline.Relatorios;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using br.ixvanor.produto.core.dominio.Core.Base;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.infra.Log;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Tarefas.LogMensagem;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Relatorios;
using System.Globalization;
using br.ixvanor.produto.core.dominio.Core.Entidades.Grupo;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Builds one row per course class for the classes sheet, sorted by course name and then
        /// class name.
        /// </summary>
        private ICollection<AbaTurmas> ObterDadosAbaTurmas()
        {
            // Class metadata (name, dates, seats, workload) is read from the first row of each
            // course and class group, so those fields are expected to be the same on every row of
            // a group.
            var cursos = ObterDadosDasTurmas().GroupBy(x => new { x.IdCurso, x.IdTurma }).ToList();

            var dadosDosUsuarios = ObterRegistrosDosUsuarios();
            // Keeps only each user's highest round number for the course, across all its classes.
            // Earlier attempts never reach the counts below, so a user who failed round 1 and
            // passed round 2 is counted only as passed.
            dadosDosUsuarios = dadosDosUsuarios.Where(d => d.NumeroRodada == dadosDosUsuarios.Where(d2 => d.IdUsuario == d2.IdUsuario && d.IdCurso == d2.IdCurso).Max(d2 => d2.NumeroRodada)).ToList();
            // The grouping key includes the round, but after the filter above each user and class
            // has a single round.
            var usuariosTurma = dadosDosUsuarios.GroupBy(x => new { x.IdCurso, x.IdTurma, x.IdUsuario, x.NumeroRodada }).ToList();

            // Enrolled means at least one row of the user's group has the to-start status, not
            // that this is the latest status.
            var usuariosInscritos = usuariosTurma.Where(x => x.Any(y => y.Status == CursoUsuarioStatus.AIniciar)).ToList();
            var usuariosComStatusConcluido = usuariosTurma.Where(x => x.Any(y => y.Status == CursoUsuarioStatus.Aprovado || y.Status == CursoUsuarioStatus.Finalizado)).ToList();
            // Mandatory wins: a user with any mandatory row counts here. The voluntary list below
            // needs every row to be voluntary, so a user with mixed rows is never counted in both.
            var usuariosComPublicoObrigatorioComStatusConcluido = usuariosTurma.Where(x => x.Any(y => y.PublicoAlvo == CursoUsuarioPublico.Obrigatorio) && x.Any(y => y.Status == CursoUsuarioStatus.Aprovado || y.Status == CursoUsuarioStatus.Finalizado)).ToList();
            var usuariosSemPublicoObrigatorioComStatusConcluido = usuariosTurma.Where(x => x.All(y => y.PublicoAlvo == CursoUsuarioPublico.Voluntario) && x.Any(y => y.Status == CursoUsuarioStatus.Aprovado || y.Status == CursoUsuarioStatus.Finalizado)).ToList();

            // The chosen record must hold both the latest date and the highest id of the group.
            // When no single row holds both, the user gets null and is dropped here. That user is
            // then missing from the failed, in-progress and to-start counts and from the averages.
            var ultimoRegistroDosUsuariosNosCursos = usuariosTurma
                .Select(x => x.FirstOrDefault(y => y.DataDoRegistro == x.Max(z => z.DataDoRegistro) && y.Id == x.Max(z => z.Id)))
                .Where(x => x != null).ToList();

            // A missing score counts as zero but still counts toward the number of learners. For
            // example, scores 8, none and 6 give (8 + 0 + 6) / 3 = 4.67. The "NA" resource is used
            // only when every learner in the class has no evaluation or survey.
            var cursosAvaliacoesPesquisas = ultimoRegistroDosUsuariosNosCursos.GroupBy(x => new { x.IdCurso, x.IdTurma })
                .Select(x => new
                {
                    x.Key.IdCurso,
                    x.Key.IdTurma,
                    MediaPre = x.All(y => y.StatusDasAvaliacoesPre == PesquisasUsuarioStatus.NaoExiste)
                        ? ObterResource("NA")
                        : x.Average(y => y.MediaPre ?? decimal.Zero)
                            .ToString("F2"),
                    MediaPos = x.All(y => y.StatusDasAvaliacoesPos == PesquisasUsuarioStatus.NaoExiste)
                        ? ObterResource("NA")
                        : x.Average(y => y.MediaPos ?? decimal.Zero)
                            .ToString("F2"),
                    PesquisasRespondidas = x.All(y => y.StatusDasPesquisas == PesquisasUsuarioStatus.NaoExiste)
                        ? ObterResource("NA")
                        : x.Sum(y => y.QtdDePesquisasRespondidas)
                            .ToString(CultureInfo.InvariantCulture)
                }).ToList();

            // Free seats are total seats minus enrolled. For example, 30 seats with 12 enrolled
            // gives 18.
            return (from turmaGrupo in cursos
                    let inscritos = usuariosInscritos.Count(x => x.Key.IdCurso == turmaGrupo.Key.IdCurso && x.Key.IdTurma == turmaGrupo.Key.IdTurma)
                    let qtdVagasDisponiveis = turmaGrupo.First().QuantidadeDeVagas - inscritos
                    let concluido = usuariosComStatusConcluido.Count(x => x.Key.IdCurso == turmaGrupo.Key.IdCurso &&
                                                                          x.Key.IdTurma == turmaGrupo.Key.IdTurma)
                    let ultimoRegistroDosUsuariosNaTurma = ultimoRegistroDosUsuariosNosCursos
                        .Where(
                            x =>
                                x.IdCurso == turmaGrupo.Key.IdCurso && x.IdTurma == turmaGrupo.Key.IdTurma)
                        .ToList()
                    let reprovado = ultimoRegistroDosUsuariosNaTurma.Count(ultimoRegistro => ultimoRegistro.Status == CursoUsuarioStatus.Reprovado)
                    let emAndamento = ultimoRegistroDosUsuariosNaTurma.Count(ultimoRegistro => ultimoRegistro.Status == CursoUsuarioStatus.EmAndamento || ultimoRegistro.Status == CursoUsuarioStatus.PreTeste)
                    let aIniciar = ultimoRegistroDosUsuariosNaTurma.Count(ultimoRegistro => ultimoRegistro.Status == CursoUsuarioStatus.AIniciar)
                    let treinadosObrigatorio = usuariosComPublicoObrigatorioComStatusConcluido.Where(
                        x => x.Key.IdCurso == ultimoRegistroDosUsuariosNaTurma.First().IdCurso && x.Key.IdTurma == ultimoRegistroDosUsuariosNaTurma.First().IdTurma)
                        .Select(x => x.Key.IdUsuario).Distinct().Count()
                    let treinadosVoluntario = usuariosSemPublicoObrigatorioComStatusConcluido.Where(
                        x => x.Key.IdCurso == ultimoRegistroDosUsuariosNaTurma.First().IdCurso && x.Key.IdTurma == ultimoRegistroDosUsuariosNaTurma.First().IdTurma)
                        .Select(x => x.Key.IdUsuario).Distinct().Count()
                    let avaiacoesPesquisas = cursosAvaliacoesPesquisas.FirstOrDefault(x => x.IdCurso == ultimoRegistroDosUsuariosNaTurma.First().IdCurso && x.IdTurma == ultimoRegistroDosUsuariosNaTurma.First().IdTurma)
                    let mediaAvaliacoesPre = avaiacoesPesquisas != null ? avaiacoesPesquisas.MediaPre : ObterResource("NA")
                    let mediaAvaliacoesPos = avaiacoesPesquisas != null ? avaiacoesPesquisas.MediaPos : ObterResource("NA")
                    let pesquisasRespondidas = avaiacoesPesquisas != null ? avaiacoesPesquisas.PesquisasRespondidas : ObterResource("NA")
                    select new AbaTurmas
                    {
                        // When the class has no entry in the averages list, the pre-test,
                        // post-test and survey columns fall back to "NA".
                        IdCurso = turmaGrupo.Key.IdCurso,
                        NomeDoCurso = turmaGrupo.First().NomeDoCurso,
                        OrigensConcatenadas = turmaGrupo.First().OrigensConcatenadas,
                        CategoriasConcatenadas = turmaGrupo.First().CategoriasConcatenadas,
                        CompetenciasConcatenadas = turmaGrupo.First().CompetenciasConcatenadas,
                        CargaHoraria = turmaGrupo.First().CargaHoraria.ObterCargaHorariaNoFormatoHHmm(),
                        NomeDaTurma = turmaGrupo.First().NomeDaTurma,
                        DataInicial = turmaGrupo.First().DataInicial,
                        DataFinal = turmaGrupo.First().DataFinal,
                        QuantidadeDeVagas = turmaGrupo.First().QuantidadeDeVagas,
                        QtdVagasDisponiveis = qtdVagasDisponiveis,
                        Inscritos = inscritos,
                        Concluido = concluido,
                        Reprovado = reprovado,
                        EmAndamento = emAndamento,
                        AIniciar = aIniciar,
                        TreinadosObrigatorio = treinadosObrigatorio,
                        TreinadosVoluntario = treinadosVoluntario,
                        MediaPre = mediaAvaliacoesPre,
                        MediaPos = mediaAvaliacoesPos,
                        PesquisasRespondidas = pesquisasRespondidas
                    }).OrderBy(x => x.NomeDoCurso).ThenBy(x => x.NomeDaTurma).ToList();
        }
    }
}
