using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Windsor;
using Castle.Windsor.Installer;
using OfficeOpenXml;
using OfficeOpenXml.ConditionalFormatting;
using OfficeOpenXml.Style;
using br.ixvanor.produto.core.aplicacao.Filtros;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Resources;
using br.ixvanor.produto.core.dominio.Core.Servicos.Comum.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos.Logs.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos.MediaInfo.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.CMS.DTO;
using br.ixvanor.produto.core.dominio.Produtos.CMS.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.Survey.ObjectosValor;
using br.ixvanor.produto.core.dominio.Produtos.Survey.ObjetosValor;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Utils;
using br.ixvanor.produto.lms.contrato.Relatorio;
using br.ixvanor.produto.lms.contrato.Relatorio.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.persistencia;
using br.ixvanor.produto.lms.persistencia.Repositorios.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.infra.Extensions;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
	public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
	{
		/// <summary>
		/// Builds one row per learner per course for the consolidated participation sheet, sorted
		/// by course name and then learner name. An empty source gives an empty list. Several
		/// fields call First() on the schedule-type or video-type subsets of a group, so a group
		/// lacking either subset throws InvalidOperationException instead of producing a row. For
		/// the course origin, a missing non-null OrigensConcatenadas also throws.
		/// </summary>
		private List<RelUsuariosDTO> ObterAbaParticipacaoConsolidada(FiltrosRelatorioCursosDTO filtros)
		{
			// Copied into a local so every lambda below reads the same language even if the field
			// changes while the query runs.
			var idiomaCorrente = _idiomaCorrente;
			// Only records tied to a schedule or a video lesson count. A group is kept when any of
			// its records is mandatory or shows an enrolled status, so a group is dropped only
			// when every record is voluntary and not enrolled. The list is materialised because it
			// is scanned once per output row.
			var dadosDosUsuarios = ObterDadosDosUsuariosAbaTreinamentos(filtros)
				.Where(x => x.IdAgenda.HasValue || x.IdVideoAula.HasValue)
				.GroupBy(x => new { x.IdCurso, x.IdUsuario })
				.Where(x => x.Any(y => y.Publico == CursoUsuarioPublico.Obrigatorio || y.StatusNoCurso != CursoUsuarioStatus.NaoInscrito))
				.ToList();

			// Each (course, learner) group collapses to the record with the latest DataDoRegistro;
			// when several records share that date, the first in source order wins. The Max is
			// recomputed for every element, so large groups cost quadratic time. The result is
			// materialised before the later steps look up the matching group again by IdCurso and
			// IdUsuario.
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
					ultimosResgistrosDoUsuarioNaAgenda = c.grupo.Where(x => x.TipoDoCurso == CursoPresencialTipo.Agenda).ToList()
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					c.ultimosResgistrosDoUsuarioNaAgenda,
					ultimosResgistrosDoUsuarioNoCurso = c.grupo.Where(x => x.TipoDoCurso == CursoPresencialTipo.Video).ToList()
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					c.ultimosResgistrosDoUsuarioNaAgenda,
					c.ultimosResgistrosDoUsuarioNoCurso,
					dataConclusao = c.usuario.StatusNoCurso == CursoUsuarioStatus.Concluido
						? c.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault().DataDaAgenda
						: default(DateTime?)
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					c.ultimosResgistrosDoUsuarioNaAgenda,
					c.ultimosResgistrosDoUsuarioNoCurso,
					c.dataConclusao,
					categoriasCurso = string.IsNullOrEmpty(c.usuario.CategoriasCursoConcatenadas) ? string.Empty : c.usuario.CategoriasCursoConcatenadas.Substring(0, c.usuario.CategoriasCursoConcatenadas.Length - 2)
				})
				.Select(c => new
				{
					c.usuario,
					c.grupo,
					c.tipo,
					c.ultimosResgistrosDoUsuarioNaAgenda,
					c.ultimosResgistrosDoUsuarioNoCurso,
					c.dataConclusao,
					c.categoriasCurso,
					competenciasCurso = string.IsNullOrEmpty(c.usuario.CompetenciasCursoConcatenadas) ? string.Empty : c.usuario.CompetenciasCursoConcatenadas.Substring(0, c.usuario.CompetenciasCursoConcatenadas.Length - 2)
				})
				.Select(c => new RelUsuariosDTO
				{
					IdCurso = c.usuario.IdCurso,
					CategoriasCurso = c.categoriasCurso,
					CompetenciasCurso = c.competenciasCurso,
					CursoNome = (c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ?? c.ultimosResgistrosDoUsuarioNoCurso.First()).TituloDoCurso,
					CursoOrigem = (c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.OrigensConcatenadas != null) ?? c.ultimosResgistrosDoUsuarioNoCurso.First(x => x.OrigensConcatenadas != null)).OrigensConcatenadas,
					CursoTipo = c.tipo == CursoPresencialTipo.Presencial ? ObterResource("cursoPresencial") : c.tipo == CursoPresencialTipo.Hibrido ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar") : ObterResource("Webinar"),
					CursoTipoTurma = ObterResource("Webinar"),
					CargaHoraria = c.usuario.CargaHorariaDoCurso.ToString("F2").ObterCargaHorariaNoFormatoHHmm(),
					Instituicao = c.usuario.Instituicao,
					Documento = c.usuario.Documento,
					Email = c.usuario.Email,
					Matricula = c.usuario.Matricula,
					Nome = c.usuario.NomeDoUsuario,
					Situacao = ObterStatusDoUsuario(c.usuario.Status),
					Empresa = (c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaEmpresa != null) ??
					 c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDaEmpresa != null) ?? c.ultimosResgistrosDoUsuarioNoCurso.First()).NomeDaEmpresa,
					Diretoria = (c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaDiretoria != null) ??
					 c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDaDiretoria != null) ?? c.ultimosResgistrosDoUsuarioNoCurso.First()).NomeDaDiretoria,
					Departamento = (c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoDepartamento != null) ??
					 c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDoDepartamento != null) ?? c.ultimosResgistrosDoUsuarioNoCurso.First()).NomeDoDepartamento,
					Unidade = (c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDaUnidade != null) ??
					 c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDaUnidade != null) ?? c.ultimosResgistrosDoUsuarioNoCurso.First()).NomeDaUnidade,
					CargoNivel = (c.ultimosResgistrosDoUsuarioNaAgenda.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id) ??
					 c.ultimosResgistrosDoUsuarioNaAgenda.First()).CargoNivelUsuario,
					Cargo = (c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.IdIdioma == idiomaCorrente.Id && x.NomeDoCargo != null) ??
					 c.ultimosResgistrosDoUsuarioNoCurso.FirstOrDefault(x => x.NomeDoCargo != null) ?? c.ultimosResgistrosDoUsuarioNoCurso.First()).NomeDoCargo,
					Sexo = c.usuario.Sexo == Sexo.Masculino ? ObterResource("masculino") : c.usuario.Sexo != null ? ObterResource("feminino") : "",
					Admissao = c.usuario.DataDeAdmissao.ToShortDateString(),
					PublicoAlvo = c.grupo.Any(x => x.Publico == CursoUsuarioPublico.Obrigatorio) ? ObterResource("obrigatorio") : ObterResource("voluntario"),
					AulasTotal = c.usuario.QuantidadeDeAulas,
					AulasConclusaoPresencial = c.usuario.QtdAulasConcluidasPresencial,
					AulasConclusaoOnline = c.usuario.QtdAulasConcluidasVideo,
					CursoConclusao = c.usuario.PorcentagemDeConclusaoDoCurso.ToString("F2"),
					CursoStatus = c.usuario.StatusNoCurso == CursoUsuarioStatus.Reprovado ? ObterResource("reprovado") : c.usuario.StatusNoCurso == CursoUsuarioStatus.Dispensado ? ObterResource("dispensado") : c.usuario.StatusNoCurso == CursoUsuarioStatus.Concluido ? ObterResource("Concluido") : c.usuario.StatusNoCurso == CursoUsuarioStatus.Faltou ? ObterResource("faltou") : c.usuario.StatusNoCurso == CursoUsuarioStatus.EmAndamento ? ObterResource("emAndamento") : c.usuario.StatusNoCurso == CursoUsuarioStatus.Inscrito ? ObterResource("aIniciar") : c.usuario.StatusNoCurso == CursoUsuarioStatus.NaoPossuiNenhumConteudo ? ObterResource("Pendente") : c.usuario.StatusNoCurso == CursoUsuarioStatus.PreenchendoPre ? ObterResource("reprovado") : ObterResource("naoInscrito"),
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
					InicioPeriodoRenovacao = c.dataConclusao?.AddMonths(c.usuario.InicioPeriodoRenovacao ?? 0).ToShortDateString(),
					ExpiraEm = c.dataConclusao?.AddMonths(c.usuario.ExpiraEm ?? 0).ToShortDateString(),
					CertificadoStatus = ObterSituacaoCertificado(c.dataConclusao?.AddMonths(c.usuario.ExpiraEm ?? 0), c.dataConclusao?.AddMonths(c.usuario.InicioPeriodoRenovacao ?? 0)),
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
