using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// This builds one row per user, course, language and round (or one round-less row).
        /// Certificate columns come from the latest completed round when the filter or round order
        /// calls for it.
        /// </summary>
        private ICollection<AbaUsuarios> ObterAbaUsuarios()
        {
            var registros = ObterRegistrosDosUsuarios();

            var registrosAgrupadosPorUsuarioComRodada = registros
                .Where(x => x.NumeroRodada.HasValue)
                .GroupBy(x => new { x.IdCurso, x.NomeDoCurso, x.IdUsuario, x.NomeDoUsuario, x.IdIdioma, x.NumeroRodada })
                .ToList();

            // Records without a round are kept only when the same user, course and language has no
            // group with a round. That way a learner never appears both with and without a round.
            var registrosAgrupadosPorUsuarioSemRodada2 = registros
                .Where(x => !x.NumeroRodada.HasValue)
                .GroupBy(x => new { x.IdCurso, x.NomeDoCurso, x.IdUsuario, x.NomeDoUsuario, x.IdIdioma, x.NumeroRodada })
                .Where(usuario => !registrosAgrupadosPorUsuarioComRodada.Where(usuario2 => usuario.Key.IdUsuario == usuario2.Key.IdUsuario
                                         && usuario.Key.IdUsuario == usuario2.Key.IdUsuario
                                         && usuario.Key.IdCurso == usuario2.Key.IdCurso
                                         && usuario.Key.IdIdioma == usuario2.Key.IdIdioma)
                                         .Select(usuario2 => usuario).Any());

            // This aliases the list with rounds rather than copying it, so AddRange below also
            // grows registrosAgrupadosPorUsuarioComRodada.
            var registrosAgrupados = registrosAgrupadosPorUsuarioComRodada;
            registrosAgrupados.AddRange(registrosAgrupadosPorUsuarioSemRodada2);

            // This picks one record per group. Ordering is by Status descending, then
            // DataDoRegistro, then Id as the final tie-breaker, so the choice is deterministic for
            // equal status and date.
            var ultimosRegistrosDosUsuarios = registrosAgrupados
                .Select(x => x.OrderByDescending(y => y.Status).ThenByDescending(y => y.DataDoRegistro).ThenByDescending(y => y.Id).FirstOrDefault())
                .ToList();

            // A group is kept only when its NumeroRodada equals the highest round among this
            // user's, course's and language's groups that hold a Concluido record. If no such
            // group exists, Max over nullable ints returns null, and null == null keeps the
            // round-less group. So a user with no completion can still get a "completed" record
            // here from a round-less group.
            var ultimosRegistrosConcluidosDosUsuariosPorCurso = registrosAgrupados
                 .Where((usuario) => registrosAgrupados
                     .Where((usuario2) => usuario.Key.IdUsuario == usuario2.Key.IdUsuario && usuario.Key.IdCurso == usuario2.Key.IdCurso && usuario.Key.IdIdioma == usuario2.Key.IdIdioma && usuario2.Any(x => x.Status == CursoUsuarioStatus.Concluido))
                     .Select(usuario2 => usuario2.Key.NumeroRodada).Max() == usuario.Key.NumeroRodada)
                 .Select(x => x.OrderByDescending(y => y.Status).ThenByDescending(y => y.DataDoRegistro).ThenByDescending(y => y.Id).FirstOrDefault())
                 .ToList();

            // Each latest record is paired with the first completed record for the same user,
            // course and language. When none exists, registroConcluido is null and the certificate
            // columns fall back to SemCertificado, null or an empty string.
            var dataTableDados = ultimosRegistrosDosUsuarios.Select(registro => new
            {
                registro,
                registroConcluido = ultimosRegistrosConcluidosDosUsuariosPorCurso.FirstOrDefault(x => x.IdUsuario == registro.IdUsuario && x.IdCurso == registro.IdCurso && x.IdIdioma == registro.IdIdioma)
            })
            .Select(x => new AbaUsuarios
            {
                IdIdioma = x.registro.IdIdioma,
                IdCurso = x.registro.IdCurso,
                IdTurma = x.registro.IdTurma,
                IdUsuario = x.registro.IdUsuario,
                NomeDoCurso = x.registro.NomeDoCurso,
                NomeDaTurma = x.registro.NomeDaTurma,
                OrigensConcatenadas = x.registro.OrigensConcatenadas,
                CategoriasConcatenadas = x.registro.CategoriasConcatenadas,
                CompetenciasConcatenadas = x.registro.CompetenciasConcatenadas,
                TipoDeCursoOnline = ObterTipoDoCursoOnline(x.registro.TipoDeCursoOnline),
                CargaHoraria = CargaHorariaExtensions.ObterCargaHorariaNoFormatoHHmm(x.registro.CargaHoraria),
                Documento = x.registro.Documento,
                Email = x.registro.Email,
                Instituicao = x.registro.Instituicao,
                NomeDoUsuario = x.registro.NomeDoUsuario,
                Matricula = x.registro.Matricula,
                Sexo = ObterSexo(x.registro.Sexo),
                DataDeAdmissao = x.registro.DataDeAdmissao.ToShortDateString(),
                Situacao = ObterSituacao(x.registro.Situacao),
                PublicoAlvo = x.registro.PublicoAlvo == CursoUsuarioPublico.Obrigatorio ? ObterResource("obrigatorio") : ObterResource("voluntario"),
                Rodada = x.registro.Rodada,
                NumeroRodada = x.registro.NumeroRodada,
                Andamento = x.registro.Andamento,
                Nota = x.registro.Nota,
                DataDeInscricao = x.registro.DataInscricao.ToShortDateString(),
                DataDeInicio = x.registro.DataDeInicio.ToShortDateString(),
                DataDeConclusao = x.registro.DataDeConclusao.ToShortDateString(),
                HoraDeConclusao = $"{x.registro.DataDeConclusao:HH:mm:ss}",
                NomeDaEmpresa = x.registro.NomeDaEmpresa,
                NomeDaDiretoria = x.registro.NomeDaDiretoria,
                NomeDoDepartamento = x.registro.NomeDoDepartamento,
                NomeDaUnidade = x.registro.NomeDaUnidade,
                NomeDoCargo = x.registro.NomeDoCargo,
                NomeDoNivelDoCargo = x.registro.NomeDoNivelDoCargo,
                MediaPre = $"{(x.registro.MediaPre ?? decimal.Zero):n}",
                MediaPos = $"{(x.registro.MediaPos ?? decimal.Zero):n}",
                StatusDasPesquisas = ObterStatusDasPesquisas(x.registro.StatusDasPesquisas),
                StatusDoCertificado = x.registroConcluido != null ?
                                                    (_filtros.SomenteUltimaRodada == false ? (x.registro.NumeroRodada > x.registroConcluido.NumeroRodada && x.registro.NumeroRodada.HasValue && x.registroConcluido.NumeroRodada.HasValue ? x.registroConcluido.StatusDoCertificado : x.registro.StatusDoCertificado) : x.registroConcluido.StatusDoCertificado)
                                                    : CertificadoUsuarioStatus.SemCertificado,
                ValidadeDoCertificado = x.registroConcluido != null ?
                                                    (_filtros.SomenteUltimaRodada == false ? (x.registro.NumeroRodada > x.registroConcluido.NumeroRodada && x.registro.NumeroRodada.HasValue && x.registroConcluido.NumeroRodada.HasValue ? x.registroConcluido.ValidadeDoCertificado : x.registro.ValidadeDoCertificado) : x.registroConcluido.ValidadeDoCertificado)
                                                    : default(int?),
                DataDeExpiracaoDoCertificado = x.registroConcluido != null ?
                                                    (_filtros.SomenteUltimaRodada == false ? (x.registro.NumeroRodada > x.registroConcluido.NumeroRodada && x.registroConcluido.NumeroRodada.HasValue && x.registro.NumeroRodada.HasValue ? x.registroConcluido.DataDeExpiracaoDoCertificado.ToShortDateString() : x.registro.DataDeExpiracaoDoCertificado.ToShortDateString()) : x.registroConcluido.DataDeExpiracaoDoCertificado.ToShortDateString())
                                                    : string.Empty,
                DataDeLiberacaoDaRenovacaoDoCertificado = x.registroConcluido != null ?
                                                    (_filtros.SomenteUltimaRodada == false ? (x.registro.NumeroRodada > x.registroConcluido.NumeroRodada && x.registroConcluido.NumeroRodada.HasValue && x.registro.NumeroRodada.HasValue ? x.registroConcluido.DataLiberacaoRenovacaoCertificado.ToShortDateString() : x.registro.DataLiberacaoRenovacaoCertificado.ToShortDateString()) : x.registroConcluido.DataLiberacaoRenovacaoCertificado.ToShortDateString())
                                                    : string.Empty,
                DepartamentoNiveis = string.IsNullOrEmpty(x.registro.DepartamentoNiveis) ? new List<string>() : x.registro.DepartamentoNiveis.Split('|').ToList(),
                NomeDoLider = x.registro.NomeDoLider,
                EmailDoLider = x.registro.EmailDoLider,
                DocumentoDoLider = x.registro.DocumentoDoLider,
                MatriculaDoLider = x.registro.MatriculaDoLider,
                StatusCurso = x.registro.StatusCurso.HasValue ? ObterStatus(x.registro.StatusCurso.Value) : string.Empty,
                StatusAvaliacaoPos = ObterStatusDasAvaliacoesGerais(x.registro.Status, x.registro.StatusDasPesquisas, x.registro.StatusDasAvaliacoesPos, x.registro.StatusDoCertificado),
                Status = ObterStatus(x.registro.Status),
                Observacao = x.registro.MotivoReprovacao.HasValue ? ObterMotivoReprovacao(x.registro.MotivoReprovacao.Value) : string.Empty
            })
            .ToList();

            // Rows are sorted by course, class, user name and then round. Null rounds sort first
            // under OrderBy.
            dataTableDados = dataTableDados
                .OrderBy(x => x.NomeDoCurso)
                .ThenBy(x => x.NomeDaTurma)
                .ThenBy(x => x.NomeDoUsuario)
                .ThenBy(x => x.NumeroRodada)
                .ToList();

            return dataTableDados;
        }
    }
}
