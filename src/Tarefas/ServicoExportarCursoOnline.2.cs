using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Produtos.CMS.ObjetosValor.Curso;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.geradorderelatorios.Servicos.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Builds one spreadsheet row per course. Most counts group records by course, round and
        /// user, so a user is counted once per round. Per-status breakdowns and certificate states
        /// use only each user's latest record.
        /// </summary>
        ICollection<AbaTreinamentos> ObterAbaTreinamentos()
        {
            // Course data is grouped per course after sorting by name. First() later supplies the
            // descriptive fields, and it assumes every row of a course carries the same name,
            // institution and concatenated values.
            var listagemDosCursosComStatusParciais =
                ObterDadosDosCursos().OrderBy(x => x.NomeDoCurso).ToList().GroupBy(x => x.IdCurso).ToList();

            // The grouping key decides what counts as one enrollment. Changing it changes every
            // count below.
            var registrosDosUsuarios = ObterRegistrosDosUsuarios().GroupBy(x => new {x.IdCurso, x.NumeroRodada, x.IdUsuario}).ToList();

            var usuariosComPublicoObrigatorio = registrosDosUsuarios.Where(x => x.Any(y => y.PublicoAlvo == CursoUsuarioPublico.Obrigatorio)).ToList();
            var usuariosInscritos = registrosDosUsuarios.Where(x => x.Any(y => y.Status == CursoUsuarioStatus.Inscrito)).ToList();
            // Scheduled counts as completed here and in the trained counts derived from the same
            // condition.
            var usuariosComStatusConcluido = registrosDosUsuarios.Where(x => x.Any(y => y.Status == CursoUsuarioStatus.Concluido || y.Status == CursoUsuarioStatus.Agendado)).ToList();

            var usuariosComPublicoObrigatorioComStatusConcluido = registrosDosUsuarios.Where(x => x.Any(y => y.PublicoAlvo == CursoUsuarioPublico.Obrigatorio) && x.Any(y => y.Status == CursoUsuarioStatus.Concluido || y.Status == CursoUsuarioStatus.Agendado)).ToList();
            // Pending mandatory audience means mandatory users with no completed or scheduled
            // record. A completed record whose certificate expired also counts as not done. A
            // single completed record with a live certificate removes the user from pending.
            var usuariosComPublicoObrigatorioSemStatusConcluido = registrosDosUsuarios.Where(x => x.Any(y => y.PublicoAlvo == CursoUsuarioPublico.Obrigatorio) && x.All(y => (y.Status != CursoUsuarioStatus.Concluido && y.Status != CursoUsuarioStatus.Agendado) || (y.Status == CursoUsuarioStatus.Concluido && y.StatusDoCertificado == CertificadoUsuarioStatus.Expirado))).ToList();

            // Volunteers are groups where every record is voluntary. Any mandatory record moves
            // the user to the mandatory counts, so no user appears as trained in both.
            var usuariosSemPublicoObrigatorioComStatusConcluido = registrosDosUsuarios.Where(x => x.All(y => y.PublicoAlvo == CursoUsuarioPublico.Voluntario) && x.Any(y => y.Status == CursoUsuarioStatus.Concluido || y.Status == CursoUsuarioStatus.Agendado)).ToList();

            // A group counts as certified if any of its records was issued. Active, renewing and
            // expired columns instead read only the latest record's certificate state.
            var certificadosEmitidos = registrosDosUsuarios.Where(x => x.Any(y => y.StatusDoCertificado == CertificadoUsuarioStatus.Emitido)).ToList();

            // The latest record must hold both the maximum date and the maximum Id of its group.
            // If the newest date and the highest Id fall on different records, no record matches
            // and the group yields null.
            var ultimoRegistroDosUsuariosNosCursos = registrosDosUsuarios.Select(x => x.FirstOrDefault(y => y.DataDoRegistro == x.Max(z => z.DataDoRegistro) && y.Id == x.Max(z => z.Id))).ToList();
            // Groups where no record satisfied both maxima are dropped here. Those users then
            // count in none of the latest-record columns: failed, in progress, to start, pre/post
            // averages, surveys and certificate states.
            ultimoRegistroDosUsuariosNosCursos = ultimoRegistroDosUsuariosNosCursos.Where(x => x != null).ToList();

            var cursosAvaliacoesPesquisas = ultimoRegistroDosUsuariosNosCursos
                .GroupBy(x => x.IdCurso)
                .Select(x => new
                {
                    IdCurso = x.Key,
                    MediaPre = x.All(y => y.StatusDasAvaliacoesPre == PesquisasUsuarioStatus.NaoRespondida) ? ObterResource("NA") : x.Average(y => y.MediaPre ?? 0).ToString("F2"),
                    MediaPos = x.All(y => y.StatusDasAvaliacoesPos == PesquisasUsuarioStatus.NaoRespondida) ? ObterResource("NA") : x.Average(y => y.MediaPos ?? 0).ToString("F2"),
                    PesquisasRespondidas = x.All(y => y.StatusDasPesquisas == PesquisasUsuarioStatus.NaoRespondida) ? ObterResource("NA") : x.Sum(y => y.QtdDePesquisasRespondidas).ToString(CultureInfo.InvariantCulture)
                })
                .ToList();

            // Each Select wraps the previous result in a property named c. The number of .c hops
            // must match the depth at which a value was added, so adding or removing a step shifts
            // every later access path.
            var abaTreinamento = listagemDosCursosComStatusParciais
                .Select(cursoGrupo => new { cursoGrupo, ultimoRegistroDosUsuariosNoCurso = ultimoRegistroDosUsuariosNosCursos.Where(x => x.IdCurso == cursoGrupo.Key).ToList() })
                .Select(c => new { c, publicoObrigatorioTotal = usuariosComPublicoObrigatorio.Where(x => x.Key.IdCurso == c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, publicoObrigatorioPendente = usuariosComPublicoObrigatorioSemStatusConcluido.Where(x => x.Key.IdCurso == c.c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, inscricoesTotal = usuariosInscritos.Count(x => x.Key.IdCurso == c.c.c.cursoGrupo.Key) })
                .Select(c => new { c, inscricoesConcluido = usuariosComStatusConcluido.Count(x => x.Key.IdCurso == c.c.c.c.cursoGrupo.Key) })
                .Select(c => new { c, inscricoesReprovado = c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.Status == CursoUsuarioStatus.Reprovado) })
                .Select(c => new { c, inscricoesEmAndamento = c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.Status == CursoUsuarioStatus.EmAndamento || x.Status == CursoUsuarioStatus.CancelamentoSolicitado) })
                .Select(c => new { c, inscricoesAIniciar = c.c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.Status == CursoUsuarioStatus.Inscrito) })
                .Select(c => new { c, treinadosObrigatorio = usuariosComPublicoObrigatorioComStatusConcluido.Where(x => x.Key.IdCurso == c.c.c.c.c.c.c.c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, treinadosVoluntario = usuariosSemPublicoObrigatorioComStatusConcluido.Where(x => x.Key.IdCurso == c.c.c.c.c.c.c.c.c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, avaiacoesPesquisas = cursosAvaliacoesPesquisas.FirstOrDefault(x => x.IdCurso == c.c.c.c.c.c.c.c.c.c.cursoGrupo.Key) })
                .Select(c => new { c, mediaAvaliacoesPre = c.avaiacoesPesquisas != null ? c.avaiacoesPesquisas.MediaPre : ObterResource("NA") })
                .Select(c => new { c, mediaAvaliacoesPos = c.c.avaiacoesPesquisas != null ? c.c.avaiacoesPesquisas.MediaPos : ObterResource("NA") })
                .Select(c => new { c, pesquisasRespondidas = c.c.c.avaiacoesPesquisas != null ? c.c.c.avaiacoesPesquisas.PesquisasRespondidas : ObterResource("NA") })
                .Select(c => new { c, certificacoesTotal = certificadosEmitidos.Count(x => x.Key.IdCurso == c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.Key) })
                .Select(c => new { c, certificacoesUsuariosUnicos = certificadosEmitidos.Where(x => x.Key.IdCurso == c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, certificadosAtivos = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.StatusDoCertificado == CertificadoUsuarioStatus.Emitido) })
                .Select(c => new { c, certificadosEmRenovacao = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.StatusDoCertificado == CertificadoUsuarioStatus.Renovacao) })
                .Select(c => new { c, certificadosExpirados = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.StatusDoCertificado == CertificadoUsuarioStatus.Expirado) })
                .Select(c => new AbaTreinamentos
                {
                    IdCurso = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.Key,
                    NomeDoCurso = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().NomeDoCurso,
                    Instituicao = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().Instituicao,
                    OrigensConcatenadas = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().OrigensConcatenadas,
                    CategoriasConcatenadas = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().CategoriasConcatenadas,
                    CompetenciasConcatenadas = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().CompetenciasConcatenadas,
                    CargaHoraria = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().CargaHoraria.ObterCargaHorariaNoFormatoHHmm(),
                    TipoDeCursoOnline = ObterTipoDoCursoOnline(c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().TipoDeCursoOnline),
                    QuantidadeDeTurmas = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().QuantidadeDeTurmas,
                    PublicoObrigatorioTotal = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.publicoObrigatorioTotal,
                    PublicoObrigatorioPendente = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.publicoObrigatorioPendente,
                    InscricoesTotal = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.inscricoesTotal,
                    InscricoesConcluido = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.inscricoesConcluido,
                    InscricoesReprovado = c.c.c.c.c.c.c.c.c.c.c.c.c.c.inscricoesReprovado,
                    InscricoesEmAndamento = c.c.c.c.c.c.c.c.c.c.c.c.c.inscricoesEmAndamento,
                    InscricoesAIniciar = c.c.c.c.c.c.c.c.c.c.c.c.inscricoesAIniciar,
                    TreinadosObrigatorio = c.c.c.c.c.c.c.c.c.c.c.treinadosObrigatorio,
                    TreinadosVoluntario = c.c.c.c.c.c.c.c.c.c.treinadosVoluntario,
                    MediaAvaliacoesPre = c.c.c.c.c.c.c.c.mediaAvaliacoesPre,
                    MediaAvaliacoesPos = c.c.c.c.c.c.c.mediaAvaliacoesPos,
                    PesquisasRespondidas = c.c.c.c.c.c.pesquisasRespondidas,
                    CertificacoesTotal = c.c.c.c.c.certificacoesTotal,
                    CertificacoesUsuariosUnicos = c.c.c.c.certificacoesUsuariosUnicos,
                    CertificadosAtivos = c.c.c.certificadosAtivos,
                    CertificadosEmRenovacao = c.c.certificadosEmRenovacao,
                    CertificadosExpirados = c.certificadosExpirados
                })
                .OrderBy(x => x.NomeDoCurso)
                .ToList();

            return abaTreinamento;
        }
    }
}
