using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Queries.Produtos.LMS.Curso;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.infra.Configuration;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.persistencia.Repositorio.Interfaces;
using br.ixvanor.produto.core.persistencia.Session;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using OfficeOpenXml;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.infra.Mensageria;
using br.ixvanor.produto.core.infra.Mensageria.Configuration;
using OfficeOpenXml.Style;
using br.ixvanor.produto.lms.aplicacao.Facades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.lms.persistencia.Agendamentos.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Servicos;
using br.ixvanor.produto.core.aplicacao.Facades.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Tarefas.ExportarCursoPresencialService;
using br.ixvanor.produto.core.dominio.Produtos.LMS;
using br.ixvanor.produto.core.dominio.Core;
using br.ixvanor.produto.lms.aplicacao.Queries.Interfaces.Aula;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Builds one row per class, sorted by course, lesson and class title; an empty result from
        /// the filters gives an empty list.
        /// </summary>
        private List<object> ObterAbaTurmas(FiltrosRelatorioCursosDTO filtros)
        {
            // Held in a local so the query uses one language for the whole sheet.
            IIdioma idiomaCorrente = _idiomaCorrente;
            // Materialized once because the rows are grouped and scanned many times below.
            List<IRelatorioCursoPresencialCursos> dadosDosCursos = this.ObterDadosDosCursosAbaTurmas(filtros).ToList();
            // Course groups feed the lookup of each class's latest course record.
            var cursos = (from x in dadosDosCursos
                          group x by x.IdCurso).ToList();

            // Only rows with a class form groups, so a course with no classes produces no row on
            // this sheet.
            var turmas = (from x in dadosDosCursos
                          where x.IdTurma.HasValue
                          group x by x.IdTurma).ToList();

            // Materialized once because both user groupings and every per-class count enumerate
            // it.
            List<IRelatorioCursoPresencialUsuarios> dadosDosUsuarios = this.ObterDadosDosUsuariosAbaTurmas(filtros).ToList();
            // Grouping by class and user counts a learner with several records in a class once;
            // rows without a class are dropped.
            var dadosDosUsuariosAgrupadosPorTurma = (from x in dadosDosUsuarios
                                          where x.IdTurma.HasValue
                                          group x by new { x.IdTurma, x.IdUsuario } into z
                                          select z).ToList();
            // Grouping by course and user keeps rows with no class, so test and survey figures
            // include learners never placed in a class.
            var dadosDosUsuariosAgrupadosPorCurso = (from x in dadosDosUsuarios
                                                     group x by new { x.IdCurso, x.IdUsuario } into z
                                                     select z).ToList();

            var aba = (from turmaGrupo in turmas
                       let ultimoRegistroDaTurmaNoPeriodo = (from x in cursos.First(y => y.Key == turmaGrupo.First().IdCurso)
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
                                && x.Any(y => y.Publico == CursoUsuarioPublico.obrigatorio))
                       let inscritosVoluntario = dadosDosUsuariosNaTurma.Count(x => x.Any(y =>
                                y.StatusNaTurma == TurmaUsuarioStatus.inscritos
                                || y.StatusNaTurma == TurmaUsuarioStatus.aprovados
                                || y.StatusNaTurma == TurmaUsuarioStatus.iniciados
                                || y.StatusNaTurma == TurmaUsuarioStatus.faltantes
                                || y.StatusNaTurma == TurmaUsuarioStatus.visualizados)
                                && x.All(y => y.Publico != CursoUsuarioPublico.obrigatorio))
                       let pendentes = dadosDosUsuariosNaTurma.Count(x =>
                                x.OrderByDescending(y => y.DataDoRegistro).First().StatusNaTurma == TurmaUsuarioStatus.pendentes)
                       let reprovados = dadosDosUsuariosNaTurma.Count(x =>
                                x.OrderByDescending(y => y.DataDoRegistro).First().StatusNaTurma == TurmaUsuarioStatus.reprovados)
                       let dispensados = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.dispensados))
                       let treinados = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.aprovados))
                       let treinadosObrigatorio = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.Publico == CursoUsuarioPublico.obrigatorio)
                                && x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.aprovados))
                       let treinadosVoluntario = dadosDosUsuariosNaTurma.Count(x =>
                                x.All(y => y.Publico != CursoUsuarioPublico.obrigatorio)
                                && x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.aprovados))
                       let totalDeFaltas = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.faltantes))
                       let totalDeFaltasObrigatorio = dadosDosUsuariosNaTurma.Count(x =>
                                x.Any(y => y.Publico == CursoUsuarioPublico.obrigatorio)
                                && x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.faltantes))
                       let totalDeFaltasVoluntario = dadosDosUsuariosNaTurma.Count(x =>
                                x.All(y => y.Publico != CursoUsuarioPublico.obrigatorio)
                                && x.Any(y => y.StatusNaTurma == TurmaUsuarioStatus.faltantes))
                       let mediaPre = ultimoRegistroDaTurmaNoPeriodo.AulaPossuiAvaliacaoPre == true ? (ultimoRegistroDosUsuariosNoCurso.Any(x => x.MediaPreNaAula != null)) ? ultimoRegistroDosUsuariosNoCurso.Where(x => x.MediaPreNaAula != null).Average(x => x.MediaPreNaAula ?? 0).ToString("F2") : 0.ToString() : ObterResource("NA")
                       let mediaPos = ultimoRegistroDaTurmaNoPeriodo.AulaPossuiAvaliacaoPos == true ? (ultimoRegistroDosUsuariosNoCurso.Any(x => x.MediaPosNaAula != null)) ? ultimoRegistroDosUsuariosNoCurso.Where(x => x.MediaPosNaAula != null).Average(x => x.MediaPosNaAula ?? 0).ToString("F2") : 0.ToString() : ObterResource("NA")
                       let pesquisaReacao = ultimoRegistroDaTurmaNoPeriodo.AulaPossuiPesquisa == true ? ultimoRegistroDosUsuariosNoCurso.Where(x => x.QtdPesquisasRespondidasNaAula != null).Sum(x => x.QtdPesquisasRespondidasNaAula ?? 0).ToString(System.Globalization.CultureInfo.InvariantCulture) : ObterResource("NA")
                       let categoriasCurso = (turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? turmaGrupo.First()).CategoriasCursoConcatenadas
                       let competenciasCurso = (turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? turmaGrupo.First()).CompetenciasCursoConcatenadas
                       let tituloCurso = (turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDoCurso != null) ?? turmaGrupo.First()).TituloDoCurso
                       let dadosDaOrigem = turmaGrupo.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null)
                                            ?? turmaGrupo.First(x => x.OrigensConcatenadas != null)
                       let origemCurso = dadosDaOrigem.OrigensConcatenadas
                       let tipoCurso = ultimoRegistroDaTurmaNoPeriodo.TipoDoCurso == CursoPresencialTipo.curso ? ObterResource("cursoPresencial") : ((ultimoRegistroDaTurmaNoPeriodo.TipoDoCurso == CursoPresencialTipo.cursoEWebinar) ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar") : ObterResource("Webinar"))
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
                           // Property order here sets the column order of the sheet.
                           NomeCurso = tituloCurso,
                           Origem = origemCurso,
                           Tipo = tipoCurso,
                           Categorias = categorias,
                           Competencias = competencias,
                           IdCurso = idCurso,
                           VagasRestantes = qtdVagasRestantes,
                           VagasPrevistas = vagasPrevistas,
                           CargaHoraria = cargaHorariaCurso,
                           NomeAula = tituloAula,
                           NomeTurma = tituloTurma,
                           QuantidadeDeVagas = turmaGrupo.First().QuantidadeDeVagas,
                           Instrutores = turmaGrupo.First().Instrutores,
                           Tutores = turmaGrupo.First().Tutores,
                           DataInicio = core.infra.Extensions.DateTimeExtensions.ToShortDateString(turmaGrupo.First().DataInicioDaTurma),
                           DataFim = core.infra.Extensions.DateTimeExtensions.ToShortDateString(turmaGrupo.First().DataFimDaTurma),
                           StatusDaTurma = turmaGrupo.First().StatusDaTurma,
                           Inscritos = inscritos,
                           InscritosObrigatorios = inscritosObrigatorio,
                           InscritosVoluntarios = inscritosVoluntario,
                           Pendentes = pendentes,
                           Reprovados = reprovados,
                           Dispensados = dispensados,
                           Treinados = treinados,
                           TreinadosObrigatorios = treinadosObrigatorio,
                           TreinadosVoluntarios = treinadosVoluntario,
                           TotalDeFaltas = totalDeFaltas,
                           TotalDeFaltasObrigatorio = totalDeFaltasObrigatorio,
                           TotalDeFaltasVoluntario = totalDeFaltasVoluntario,
                           MediaPre = mediaPre,
                           MediaPos = mediaPos,
                           PesquisaReacao = pesquisaReacao,
                           ListaDeEspera = ultimoRegistroDaTurmaNoPeriodo.QtdListaEspera
                       })
                       .OrderBy(x => x.NomeCurso)
                       .ThenBy(x => x.NomeAula)
                       .ThenBy(x => x.NomeTurma);

            // Rows are anonymous types, so they are returned as objects for the sheet writer.
            return aba.ToList<object>();
        }
    }
}
