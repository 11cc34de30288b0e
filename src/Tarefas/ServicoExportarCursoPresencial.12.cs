using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Returns the online-participation tab. Each entry covers one learner in one lesson and
        /// includes course, lesson, personal, organisational, progress, test, survey and manager
        /// data.
        /// </summary>
        private List<RelUsuariosDTO> ObterAbaParticipacaoOnline(FiltrosRelatorioCursosDTO filtros)
        {
            // The language is read once, so every row in this export resolves titles against the
            // same language.
            IIdioma idiomaCorrente = _idiomaCorrente;

            // Materialised once because the result is enumerated three times for the groupings
            // below.
            List<IRelatorioCursoPresencialUsuarios> dadosDosUsuarios = ObterDadosDosUsuariosAbaParticipacaoVideo(filtros).ToList();

            // Only records tied to a video lesson. These drive which rows appear on the tab and
            // which record counts as the learner's last access.
            var registrosDeVideoAgrupadosPorAula = dadosDosUsuarios
                .Where(x => x.IdVideoAula.HasValue)
                .GroupBy(x => new { x.IdAula, x.IdUsuario })
                .ToList();

            // Groups every record, with or without a lesson, by course and learner. It is used
            // only to decide whether the learner is a mandatory or voluntary audience.
            var dadosDosUsuariosAgrupadosPorCurso = dadosDosUsuarios
                .GroupBy(x => new { x.IdCurso, x.IdUsuario })
                .ToList();

            // Groups all records that have a lesson, including rows without a video. Video counts,
            // watched count, completion and test averages are taken from these groups.
            var dadosDosUsuariosAgrupadosPorAula = dadosDosUsuarios
                .Where(x => x.IdAula.HasValue)
                .GroupBy(x => new { x.IdAula, x.IdUsuario })
                .ToList();

            // Builds one row per (lesson, learner) that has at least one video record. Within each
            // such group, the record with the latest DataDoRegistro represents the learner. If
            // several records share that date, the first one in group order is used. The lesson
            // and course groups below are looked up with First, so every video group must have
            // matching groups there.
            return (from usuario in registrosDeVideoAgrupadosPorAula
                        .Select(x => x.First(y => y.DataDoRegistro == x.Max(z => z.DataDoRegistro)))
                        .ToList()
                    let grupoNaAula = dadosDosUsuariosAgrupadosPorAula
                        .First(x => x.Key.IdUsuario == usuario.IdUsuario && x.Key.IdAula == usuario.IdAula)
                    let grupoNoCurso = dadosDosUsuariosAgrupadosPorCurso
                        .First(x => x.Key.IdCurso == usuario.IdCurso && x.Key.IdUsuario == usuario.IdUsuario)
                    let ultimosResgistrosDoUsuarioNaAula = grupoNaAula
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
                    let categoriasCurso = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id)
                                           ?? ultimosResgistrosDoUsuarioNaAula.First()).CategoriasCursoConcatenadas
                    let competenciasCurso = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id)
                                             ?? ultimosResgistrosDoUsuarioNaAula.First()).CompetenciasCursoConcatenadas
                    select new RelUsuariosDTO
                    {
                        // Categories, competences and job level are trimmed by two characters only
                        // when they contain a comma. For example, "A, B, " becomes "A, B", while a
                        // value with no comma is kept as it is. Text fields prefer the latest
                        // record in the current language and otherwise fall back to the first
                        // latest record. Origin and lesson title use First with a non-null filter,
                        // so at least one latest record must carry that value. Company, board,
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
                        CursoNome = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id)
                                     ?? ultimosResgistrosDoUsuarioNaAula.First()).TituloDoCurso,
                        CursoOrigem = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null)
                                       ?? ultimosResgistrosDoUsuarioNaAula.First(x => x.OrigensConcatenadas != null)).OrigensConcatenadas,
                        CursoTipo = usuario.TipoDoCurso == CursoPresencialTipo.Presencial
                            ? ObterResource("cursoPresencial")
                            : usuario.TipoDoCurso == CursoPresencialTipo.Hibrido
                                ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar")
                                : ObterResource("Webinar"),
                        CursoTipoTurma = ObterResource("Webinar"),
                        CargaHoraria = CargaHorariaExtensions.ObterCargaHorariaNoFormatoHHmm(usuario.CargaHorariaDoCurso.ToString("F2")),
                        Aula = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDaAula != null)
                                ?? ultimosResgistrosDoUsuarioNaAula.First(x => x.TituloDaAula != null)).TituloDaAula,
                        Instituicao = usuario.Instituicao,
                        Documento = usuario.Documento,
                        Email = usuario.Email,
                        Matricula = usuario.Matricula,
                        Nome = usuario.NomeDoUsuario,
                        Situacao = ObterStatusDoUsuario(usuario.Status),
                        Empresa = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaEmpresa != null)
                                   ?? ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDaEmpresa != null)
                                   ?? ultimosResgistrosDoUsuarioNaAula.First()).NomeDaEmpresa,
                        Diretoria = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaDiretoria != null)
                                     ?? ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDaDiretoria != null)
                                     ?? ultimosResgistrosDoUsuarioNaAula.First()).NomeDaDiretoria,
                        Departamento = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoDepartamento != null)
                                        ?? ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDoDepartamento != null)
                                        ?? ultimosResgistrosDoUsuarioNaAula.First()).NomeDoDepartamento,
                        Unidade = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaUnidade != null)
                                   ?? ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDaUnidade != null)
                                   ?? ultimosResgistrosDoUsuarioNaAula.First()).NomeDaUnidade,
                        Cargo = (ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoCargo != null)
                                 ?? ultimosResgistrosDoUsuarioNaAula.FirstOrDefault(x => x.NomeDoCargo != null)
                                 ?? ultimosResgistrosDoUsuarioNaAula.First()).NomeDoCargo,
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
