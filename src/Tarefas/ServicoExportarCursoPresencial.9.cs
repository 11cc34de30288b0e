using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Relatorios.Exportacao;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using System;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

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
	        IIdioma idiomaCorrente = _idiomaCorrente;
            var dadosDosUsuarios = ObterDadosDosUsuariosAbaParticipacaoPresencial(filtros).ToList();
            var dadosDosUsuariosAgrupadosPorAgenda = dadosDosUsuarios.Where(x => x.IdAgenda != null).GroupBy(x => new { x.IdAgenda, x.IdUsuario }).ToList();
            var dadosDosUsuariosAgrupadosPorCurso = dadosDosUsuarios.GroupBy(x => new { x.IdCurso, x.IdUsuario }).ToList();
            var dadosDosUsuariosAgrupadosPorAula = dadosDosUsuarios.Where(x => x.IdAula != null).GroupBy(x => new { x.IdAula, x.IdUsuario }).ToList();

            // Rows come only from agenda groups, so a record with a null IdAgenda never yields a
            // row; it still counts in the course grouping, where it can make PublicoAlvo read as
            // mandatory. Output is one row per user and agenda, taken from the record with the
            // latest DataDoRegistro.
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
                            new { cc, ultimosResgistrosDoUsuarioNaAgenda = cc.grupo.Where(x => x.DataDoRegistro == cc.usuario.DataDoRegistro).ToList() })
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
							(cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ??
							 cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).CategoriasCursoConcatenadas
					})
                    .Select(cc => new { cc, competenciasCurso = (cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).CompetenciasCursoConcatenadas })
                    .Select(c =>
                        new RelUsuariosDTO
                        {
                            // Curso
                            CursoNome = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).TituloDoCurso,
							CursoOrigem =
								(c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null) ??
								 c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First(x => x.OrigensConcatenadas != null)).OrigensConcatenadas,
							CursoTipo = c.cc.cc.cc.cc.cc.cc.usuario.TipoDoCurso == CursoPresencialTipo.PRESENCIAL ? ObterResource("cursoPresencial") : (c.cc.cc.cc.cc.cc.cc.usuario.TipoDoCurso == CursoPresencialTipo.SEMIPRESENCIAL ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar") : ObterResource("Webinar")),
							IdCurso = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).IdCurso,
							CategoriasCurso = c.cc.categoriasCurso != null ? (c.cc.categoriasCurso.Contains(",") ? c.cc.categoriasCurso.Substring(0, c.cc.categoriasCurso.Length - 2) : c.cc.categoriasCurso) : string.Empty,
							CompetenciasCurso = c.competenciasCurso != null ? (c.competenciasCurso.Contains(",") ? c.competenciasCurso.Substring(0, c.competenciasCurso.Length - 2) : c.competenciasCurso) : string.Empty,
							CargoNivel = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).CargoNivelUsuario,
                            CargaHoraria = c.cc.cc.cc.cc.cc.cc.usuario.CargaHorariaDoCurso.ToString("F2").ObterCargaHorariaNoFormatoHHmm(),
                            // Aula
                            Aula = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDaAula != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First(x => x.TituloDaAula != null)).TituloDaAula,
                            // Turma
                            Turma = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.TituloDaTurma != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First(x => x.TituloDaTurma != null)).TituloDaTurma,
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
                            Empresa = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaEmpresa != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDaEmpresa != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).NomeDaEmpresa,
                            Diretoria = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaDiretoria != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDaDiretoria != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).NomeDaDiretoria,
							Departamento = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoDepartamento != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDoDepartamento != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).NomeDoDepartamento,
							Unidade = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaUnidade != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDaUnidade != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).NomeDaUnidade,
							Cargo = (c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoCargo != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.NomeDoCargo != null) ?? c.cc.cc.cc.cc.cc.ultimosResgistrosDoUsuarioNaAgenda.First()).NomeDoCargo,
                            Sexo = c.cc.cc.cc.cc.cc.cc.usuario.Sexo != null ? (c.cc.cc.cc.cc.cc.cc.usuario.Sexo == Sexo.MASCULINO ? ObterResource("masculino") : ObterResource("feminino")) : "",
                            Admissao = c.cc.cc.cc.cc.cc.cc.usuario.DataDeAdmissao.ToShortDateString(),
                            // Curso Usuario
                            PublicoAlvo = c.cc.cc.cc.cc.grupoNoCurso.Any(x => x.Publico == CursoUsuarioPublico.OBRIGATORIO) ? ObterResource("obrigatorio") : ObterResource("voluntario"),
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
                            PesquisaDeReacao = c.cc.cc.ultimoRegistroDoUsuarioNaAula.StatusDasPesquisasNaAula == PesquisasUsuarioStatus.CONCLUIDO ? ObterResource("Concluido") : (c.cc.cc.ultimoRegistroDoUsuarioNaAula.StatusDasPesquisasNaAula == PesquisasUsuarioStatus.RESPONDENDO ? ObterResource("emAberto") : ObterResource("NA")),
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
                        .ThenBy(x => x.Data)
                        .ThenBy(x => x.Nome)
                        .ToList();
        }

        #endregion



    }
}
