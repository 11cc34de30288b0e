using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.core.infra.UtilitariosDaInfra;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.Repositorios;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using br.ixvanor.produto.lms.dominio.Utilitarios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
	public partial class ServicoExportarCursoOnline : Interfaces.IExportarCursoOnline
	{
		/// <summary>
		/// Cell addresses and 1-based column numbers in the Excel templates. Changing a template's
		/// layout requires updating these values.
		/// </summary>
		internal class ExportarCursoOnlineConstantes
		{
			public const string DataRelatorio = "L1";
			public const string Titulo = "B1";
			public const string Listagem = "A5";
			public const int ColunaInicialSecaoScorm = 52;
			public const int ColunaFinalSecaoScorm = 54;
			public const int ColunaInicialAtributoAdicional = 55;
			public const int ColunaFinalAtributoAdicional = 68;
			public const int ColunaInicialDepartamentoNivel = 18;
		}

		/// <summary>
		/// Builds the general table for the per-learner layout. The position of each column matters
		/// because the column constants above count from it.
		/// </summary>
		private DataTable ObtenhaDataTable(bool existeAtributoAdicional, int qntyDepartamentoNiveis, bool habilitarColunasScorm)
		{

			var resultado = new DataTable("Geral");

			resultado.Columns.Add("IdCursoOnLine");
			resultado.Columns.Add("Curso");
			resultado.Columns.Add("Origem");
			resultado.Columns.Add("Categoria");
			resultado.Columns.Add("Competencia");
			resultado.Columns.Add("Tipo");
			resultado.Columns.Add("CargaHoraria", typeof(string));
			resultado.Columns.Add("CargaHorariaDecimal", typeof(decimal));
			resultado.Columns.Add("CursoStatus");
			resultado.Columns.Add("Grupo");
			resultado.Columns.Add("Turma");
			resultado.Columns.Add("Instituicao");
			resultado.Columns.Add("Documento");
			resultado.Columns.Add("Matricula");
			resultado.Columns.Add("Nome");
			resultado.Columns.Add("NomeCivil");
			resultado.Columns.Add("Email");
			resultado.Columns.Add("Diretoria");

			// This adds one column fewer than the number of levels. For example, 4 levels gives
			// dep_nivel_1 through dep_nivel_3, and 0 or 1 levels adds none.
			for (var departamentoNivel = 1; departamentoNivel < qntyDepartamentoNiveis; departamentoNivel++)
			{
				resultado.Columns.Add($"dep_nivel_{departamentoNivel}");
			}
			resultado.Columns.Add("StatusDoUsuario");
			resultado.Columns.Add("Empresa");
			resultado.Columns.Add("CentroCusto");
			resultado.Columns.Add("Unidade");
			resultado.Columns.Add("Cargo");
			resultado.Columns.Add("NiveDeCargo");
			resultado.Columns.Add("Sexo");
			resultado.Columns.Add("DataAdmissao");
			resultado.Columns.Add("PublicoAlvo");
			resultado.Columns.Add("FatorExposicao");
			resultado.Columns.Add("DocumentoLider");
			resultado.Columns.Add("MatriculaLider");
			resultado.Columns.Add("NomeLider");
			resultado.Columns.Add("EmailLider");
			resultado.Columns.Add("PorcentagemDeConclusao");
			resultado.Columns.Add("Nota");
			resultado.Columns.Add("DataInscricao", typeof(string));
			resultado.Columns.Add("DataInicio", typeof(string));
			resultado.Columns.Add("DataTermino", typeof(string));
			resultado.Columns.Add("HoraConclusao", typeof(string));
			resultado.Columns.Add("Rodada");
			resultado.Columns.Add("NRodada");
			resultado.Columns.Add("ValidadeDoCertificado");
			resultado.Columns.Add("DataLiberacaoRenovacaoCertificado", typeof(string));
			resultado.Columns.Add("DataExpiracaoCertificado", typeof(string));
			resultado.Columns.Add("StatusCertificado");
			resultado.Columns.Add("MediaAvaliacaoPre");
			resultado.Columns.Add("MediaAvaliacaoPos");
			resultado.Columns.Add("Pesquisa");
			resultado.Columns.Add("CorrecaoPendente");
			resultado.Columns.Add("StatusCurso");
			resultado.Columns.Add("MediaAvaPos");
			resultado.Columns.Add("MediaGeral");
			resultado.Columns.Add("Observacao");

			// The SCORM and additional-attribute columns are added only when enabled. The columns
			// that follow them therefore shift left when these are absent.
			if (habilitarColunasScorm)
			{
				resultado.Columns.Add("StudentId");
				resultado.Columns.Add("QuantidadeDeAcessos", typeof(int));
				resultado.Columns.Add("NotaScorm");
			}

			if (existeAtributoAdicional)
			{
				resultado.Columns.Add("Clio");

				resultado.Columns.Add("CodigoCliente");
				resultado.Columns.Add("Estabelecimento");
				resultado.Columns.Add("NomeAgente");
				resultado.Columns.Add("Filial");
				resultado.Columns.Add("NomeFilial");
				resultado.Columns.Add("Regiao");
				resultado.Columns.Add("DataInicioRelacionamento");

				resultado.Columns.Add("Nucleo");
				resultado.Columns.Add("CentroLucro");
				resultado.Columns.Add("NomeCentroLucro");
				resultado.Columns.Add("CanalLogin");
				resultado.Columns.Add("LoginMaster");
				resultado.Columns.Add("Marca");

			}

			return resultado;

		}

		/// <summary>
		/// Applies a two-decimal number format to one column, starting at row 5. The column is 54
		/// plus the department count; for example, 3 departments gives column 57. With 120 rows it
		/// formats rows 5 through 125. With no rows only row 5 is formatted.
		/// </summary>
		private void PersonalizarColunasSecaoScorm(ExcelWorksheet worksheet, int quantidadeDeLinhas, int qtdDepartamentos)
		{
			var colunaInicioEmpresa = ExportarCursoOnlineConstantes.ColunaFinalSecaoScorm + qtdDepartamentos;
			var colunaFimEmpresa = quantidadeDeLinhas > 0
				? 5 + quantidadeDeLinhas
				: 5;
			worksheet.Cells[5, colunaInicioEmpresa, colunaFimEmpresa, colunaInicioEmpresa].Style.Numberformat.Format = "0.00";
		}

		/// <summary>
		/// Loads the additional attributes for the distinct users in the list. The ids are split
		/// into groups of at most 2000, and each group runs its own query, so one query never
		/// receives more than 2000 ids. An empty list runs no query and returns an empty list.
		/// </summary>
		private List<UsuarioAtributoAdicional> ObterListaAtributosAdicionais(IEnumerable<RelatorioCursoOnlineUsuarioDTO> cursoConsolidado)
		{
			var resultado = new List<UsuarioAtributoAdicional>();
			var quantityGroup = cursoConsolidado.Select(item => item.IdUsuario).Distinct().ToList()
				.DividaListaDeObjetos(2000);

			foreach (var lista in quantityGroup)
			{
				var atributosAdicionais = _repositorioUsuarioAtributoAdicional.ObterTodosLazy()
					.Where(atributo => lista.Contains(atributo.Usuario.Id)).ToList();
				resultado.AddRange(atributosAdicionais);
			}

			return resultado;
		}

		/// <summary>
		/// Loads the additional attributes of a single user, identified by the IdUsuario of the
		/// given record.
		/// </summary>
		private List<UsuarioAtributoAdicional> ObterListaAtributosAdicionais(RelatorioCursoOnlineUsuarioDTO cursoConsolidado)
		{
			List<UsuarioAtributoAdicional> resultado = new List<UsuarioAtributoAdicional>();
			var idsUsuario = cursoConsolidado.IdUsuario;
			var atributosAdicionais = _repositorioUsuarioAtributoAdicional.ObterTodosLazy()
				.Where(atributo => atributo.Usuario.Id == idsUsuario).ToList();
			resultado.AddRange(atributosAdicionais);


			return resultado;
		}

		/// <summary>
		/// Loads every additional attribute in the repository, with no user filter.
		/// </summary>
		private List<UsuarioAtributoAdicional> ObterListaAtributosAdicionais()
		{
			var resultado = new List<UsuarioAtributoAdicional>();
			var atributosAdicionais = _repositorioUsuarioAtributoAdicional.ObterTodosLazy()
				.ToList();
			resultado.AddRange(atributosAdicionais);

			return resultado;
		}

		/// <summary>
		/// Builds the per-course report from the trainings template. The template's first worksheet
		/// gets the header first and then the data, all inside the workbook callback.
		/// </summary>
		private byte[] RetornarRelatorioCursoOnLineTreinamentoNovo(FiltrosRelatorioCursosDTO filtros, Image logoCliente)
		{
			return ExcelReport.GenerateReport(
				Path.GetFullPath(Configuracoes.TemplateCursoOnlineTreinamentos),
				(workbook) =>
				{
					var worksheet = workbook.Worksheets[1];
					PreencherCabecalhoTreinamentoNovo(worksheet, logoCliente);
					PreencherDadosRelatorioCursoOnlineTreinamentoNovo(worksheet, filtros);
				});
		}

		/// <summary>
		/// The issue-date text goes in L1. The logo is resized to fit 255 x 88 and placed so its
		/// middle sits 44 pixels from the top. For example, a 60-pixel-high image is placed at
		/// offset 14.
		/// </summary>
		private void PreencherCabecalhoTreinamentoNovo(ExcelWorksheet worksheet, Image logoCliente)
		{
			worksheet.SetValue(ExportarCursoOnlineConstantes.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
			var imagem = logoCliente.Redimensionar(255, 88);
			var picture = worksheet.Drawings.AddPicture("logoCliente", imagem);
			picture.SetPosition(44 - (imagem.Height / 2), 1);
		}

		/// <summary>
		/// Fills one row per course from row 5 onward. Every column added below maps by position to
		/// a template column, so the order of the Columns.Add calls must match the template layout.
		/// </summary>
		private void PreencherDadosRelatorioCursoOnlineTreinamentoNovo(ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
		{
			int tipoPeriodoData = 0;

			// An empty period filters by start date, the same as "INICIO". Any other value not
			// listed throws before the repository is queried.
			if (filtros.Periodo.IsNullOrEmpty())
			{
				tipoPeriodoData = 2;
			}
			else
			{
				switch (filtros.Periodo.ToUpper())
				{
					case "INSCRICAO":
						{
							tipoPeriodoData = 0;
							break;
						}
					case "CONCLUSAO":
						{
							tipoPeriodoData = 1;
							break;
						}
					case "INICIO":
						{
							tipoPeriodoData = 2;
							break;
						}
					default:
						{
							throw new ArgumentOutOfRangeException("periodo");
						}
				}
			}
			// This writes into the caller's filter object, so the DataInicio and DataFim values
			// stay in DataRealiazacaoDe and DataRealiazacaoAte after this call returns.
			if (filtros.DataInicio.HasValue) { filtros.DataRealiazacaoDe = filtros.DataInicio; }
			if (filtros.DataFim.HasValue) { filtros.DataRealiazacaoAte = filtros.DataFim; }

			var cursosOnline = _repositorioRelatorioCursoOnlineCursos.ObterDadosTreinamento(filtros, tipoPeriodoData).ToList();

			var colunaFinal = worksheet.Dimension.End.Column;
			#region Definição das colunas

			DataTable dataTable = new DataTable("Geral");
			dataTable.Columns.Add("IdCursoOnLine");
			dataTable.Columns.Add("Tituto");
			dataTable.Columns.Add("Instituicao");
			dataTable.Columns.Add("Origem");
			dataTable.Columns.Add("Categoria");
			dataTable.Columns.Add("Competencia");
			dataTable.Columns.Add("CargaHoraria");
			dataTable.Columns.Add("CargaHorariaDecimal", typeof(decimal));
			dataTable.Columns.Add("Tipo");
			dataTable.Columns.Add("CursoStatus");
			dataTable.Columns.Add("Grupo");
			dataTable.Columns.Add("QtdeTurma");
			dataTable.Columns.Add("QtdeObrigatorio");
			dataTable.Columns.Add("QtdeObrigatorioPendente");
			dataTable.Columns.Add("QtdeInscritos");
			dataTable.Columns.Add("QtdePedentes");
			dataTable.Columns.Add("EmAndamento");
			dataTable.Columns.Add("Concluido");
			dataTable.Columns.Add("Reprovado");
			dataTable.Columns.Add("QtdeTreinadosObrigatorio");
			dataTable.Columns.Add("QtdeTreinadosVoluntario");
			dataTable.Columns.Add("MediaAvaliacaoPre");
			dataTable.Columns.Add("MediaAvaliacaoPos");
			dataTable.Columns.Add("Pesquisa");
			dataTable.Columns.Add("TotalCertificado");
			dataTable.Columns.Add("TotalCertificadoUnicos");
			dataTable.Columns.Add("QtdeCertificadosAtivos");
			dataTable.Columns.Add("QtdeCertificadosRenovacao");
			dataTable.Columns.Add("QtdeCertificadosExpirado");
			#endregion

			#region Preenchimento da tabela
			foreach (var item in cursosOnline)
			{
				// This is the absolute difference between mandatory learners and pending mandatory
				// learners. For example, 10 mandatory and 3 pending gives 7, and 3 mandatory with
				// 10 pending also gives 7. It stays 0 whenever either value is null or zero, so a
				// course with nobody pending reports 0 trained.
				int QtdeTreinadosObrigatorio = 0;
				if (item.QtdeObrigatorio > 0 &&
					item.QtdeObrigatorioPendente > 0)
				{
					if (item.QtdeObrigatorio > item.QtdeObrigatorioPendente)
					{
						QtdeTreinadosObrigatorio = item.QtdeObrigatorio.GetValueOrDefault() - item.QtdeObrigatorioPendente.GetValueOrDefault();
					}
					else
					{
						QtdeTreinadosObrigatorio = item.QtdeObrigatorioPendente.GetValueOrDefault() - item.QtdeObrigatorio.GetValueOrDefault();
					}
				}

				// This is the absolute difference between completions and mandatory trained
				// learners. For example, 12 completed with 7 mandatory trained gives 5, and 4
				// completed with 7 gives 3. It stays 0 when either side is 0.
				int QtdeTreinadosVoluntario = 0;
				if (item.Concluido > 0 && QtdeTreinadosObrigatorio > 0)
				{
					if (item.Concluido > QtdeTreinadosObrigatorio)
					{
						QtdeTreinadosVoluntario = item.Concluido.GetValueOrDefault() - QtdeTreinadosObrigatorio;
					}
					else
					{
						QtdeTreinadosVoluntario = QtdeTreinadosObrigatorio - item.Concluido.GetValueOrDefault();
					}
				}

				var row = dataTable.NewRow();
				row["IdCursoOnLine"] = item.IdCursoOnLine;
				row["Tituto"] = item.Titulo;
				row["Instituicao"] = item.Instituicao;
				row["Origem"] = item.OrigensConcatenadas;
				row["Categoria"] = item.CategoriasConcatenadas;
				row["Competencia"] = item.CompetenciasConcatenadas;
				row["CargaHoraria"] = item.CargaHoraria;
				row["CargaHorariaDecimal"] = UtilitarioGeral.ObtenhaCargaHorariaDecimal(item.CargaHorariaDecimalNova);
				row["Tipo"] = item.TipoDeCursoOnline;
				row["CursoStatus"] = item.CursoStatus;
				row["Grupo"] = item.Grupo;
				row["QtdeTurma"] = item.QtdeTurma;
				row["QtdeObrigatorio"] = item.QtdeObrigatorio;
				row["QtdeObrigatorioPendente"] = item.QtdeObrigatorioPendente;
				row["QtdeInscritos"] = item.QtdeInscritos;
				row["QtdePedentes"] = item.QtdePendentes;
				row["EmAndamento"] = item.EmAndamento;
				row["Concluido"] = item.Concluido;
				row["Reprovado"] = item.Reprovado;
				row["QtdeTreinadosObrigatorio"] = QtdeTreinadosObrigatorio;
				row["QtdeTreinadosVoluntario"] = QtdeTreinadosVoluntario;
				row["MediaAvaliacaoPre"] = item.MediaAvaliacaoPre;
				row["MediaAvaliacaoPos"] = item.MediaAvaliacaoPos;
				// A zero survey value is written as an empty cell rather than "0".
				row["Pesquisa"] = item.Pesquisa == 0 ? "" : item.Pesquisa.ToString();
				row["TotalCertificado"] = item.TotalCertificado;
				row["TotalCertificadoUnicos"] = item.TotalCertificadoUnicos;
				row["QtdeCertificadosAtivos"] = item.QtdeCertificadosAtivos;
				row["QtdeCertificadosRenovacao"] = item.QtdeCertificadosRenovacao;
				row["QtdeCertificadosExpirado"] = item.QtdeCertificadosExpirado;

				dataTable.Rows.Add(row);
			}
			#endregion

			// With no rows the template is saved untouched below its header. With rows, the data
			// goes in without a header line because the template already supplies one above A5.
			if (dataTable.Rows.Count > 0)
			{
				worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
			}
		}

		/// <summary>
		/// Builds the per-class report from the classes template. It follows the same flow as the
		/// trainings report, but each row is a class.
		/// </summary>
		private byte[] RetornarRelatorioCursoOnLineTurmaNovo(FiltrosRelatorioCursosDTO filtros, Image logoCliente)
		{
			return ExcelReport.GenerateReport(
				Path.GetFullPath(Configuracoes.TemplateCursoOnlineTurmas),
				(workbook) =>
				{
					var worksheet = workbook.Worksheets[1];
					PreencherCabecalhoTurmaNovo(worksheet, logoCliente);
					PreencherDadosRelatorioCursoOnlineTurmaNovo(worksheet, filtros);
				});
		}

		/// <summary>
		/// Same header layout as the trainings report: issue date in L1 and the logo centred on the
		/// 44-pixel line.
		/// </summary>
		private void PreencherCabecalhoTurmaNovo(ExcelWorksheet worksheet, Image logoCliente)
		{
			worksheet.SetValue(ExportarCursoOnlineConstantes.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
			var imagem = logoCliente.Redimensionar(255, 88);
			var picture = worksheet.Drawings.AddPicture("logoCliente", imagem);
			picture.SetPosition(44 - (imagem.Height / 2), 1);
		}

		/// <summary>
		/// Fills one row per class from row 5 onward. The column order below must match the class
		/// template.
		/// </summary>
		private void PreencherDadosRelatorioCursoOnlineTurmaNovo(ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
		{
			int tipoPeriodoData = 0;

			if (filtros.Periodo.IsNullOrEmpty())
			{
				tipoPeriodoData = 2;
			}
			else
			{
				switch (filtros.Periodo.ToUpper())
				{
					case "INSCRICAO":
						{
							tipoPeriodoData = 0;
							break;
						}
					case "CONCLUSAO":
						{
							tipoPeriodoData = 1;
							break;
						}
					case "INICIO":
						{
							tipoPeriodoData = 2;
							break;
						}
					default:
						{
							throw new ArgumentOutOfRangeException("periodo");
						}
				}
			}
			if (filtros.DataInicio.HasValue) { filtros.DataRealiazacaoDe = filtros.DataInicio; }
			if (filtros.DataFim.HasValue) { filtros.DataRealiazacaoAte = filtros.DataFim; }

			var cursosOnline = _repositorioRelatorioCursoOnlineCursos.ObterDadosTurma(filtros, tipoPeriodoData).ToList();

			var colunaFinal = worksheet.Dimension.End.Column;
			#region Definição das colunas

			DataTable dataTable = new DataTable("Geral");
			dataTable.Columns.Add("IdCursoOnLine");
			dataTable.Columns.Add("Tituto");
			dataTable.Columns.Add("Origem");
			dataTable.Columns.Add("Categoria");
			dataTable.Columns.Add("Competencia");
			dataTable.Columns.Add("CargaHoraria");
			dataTable.Columns.Add("CargaHorariaDecimal", typeof(decimal));
			dataTable.Columns.Add("TipoDeCursoOnline");
			dataTable.Columns.Add("CursoStatus");
			dataTable.Columns.Add("Grupo");
			dataTable.Columns.Add("NomeTurma");
			dataTable.Columns.Add("DataInicio");
			dataTable.Columns.Add("DataFim");
			dataTable.Columns.Add("NumeroVagas");
			dataTable.Columns.Add("NumeroVagasDisponiveis");
			dataTable.Columns.Add("QtdeInscritos");
			dataTable.Columns.Add("QtdePedentes");
			dataTable.Columns.Add("EmAndamento");
			dataTable.Columns.Add("Concluido");
			dataTable.Columns.Add("Reprovado");
			dataTable.Columns.Add("QtdeTreinadosObrigatorio");
			dataTable.Columns.Add("QtdeTreinadosVoluntario");
			dataTable.Columns.Add("MediaAvaliacaoPre");
			dataTable.Columns.Add("MediaAvaliacaoPos");
			dataTable.Columns.Add("Pesquisa");
			#endregion

			#region Preenchimento da tabela
			foreach (var item in cursosOnline)
			{
				int QtdeTreinadosObrigatorio = 0;
				if (item.QtdeObrigatorio > 0 &&
					item.QtdeObrigatorioPendente > 0)
				{
					if(item.QtdeObrigatorio > item.QtdeObrigatorioPendente)
					{
						QtdeTreinadosObrigatorio = item.QtdeObrigatorio.GetValueOrDefault() - item.QtdeObrigatorioPendente.GetValueOrDefault();
					}
					else
					{
						QtdeTreinadosObrigatorio = item.QtdeObrigatorioPendente.GetValueOrDefault() - item.QtdeObrigatorio.GetValueOrDefault();
					}
				}

				int QtdeTreinadosVoluntario = 0;
				if (item.Concluido > 0 && QtdeTreinadosObrigatorio > 0)
				{
					if (item.Concluido > QtdeTreinadosObrigatorio)
					{
						QtdeTreinadosVoluntario = item.Concluido.GetValueOrDefault() - QtdeTreinadosObrigatorio;
					}
					else
					{
						QtdeTreinadosVoluntario = QtdeTreinadosObrigatorio - item.Concluido.GetValueOrDefault();
					}
				}

				// Available seats are seats minus enrolments. For example, 30 seats and 25
				// enrolled gives 5, and 30 seats with 34 enrolled gives -4. Classes with no seat
				// count, or with a null enrolment count, get 0.
				int VagasDisponiveis = 0;
				if (item.NumeroDeVagas > 0 && item.QtdeInscritos != null)
				{
					VagasDisponiveis = item.NumeroDeVagas.GetValueOrDefault() - item.QtdeInscritos.GetValueOrDefault();
				}

				var row = dataTable.NewRow();
				row["IdCursoOnLine"] = item.IdCursoOnLine;
				row["Tituto"] = item.Titulo;
				row["Origem"] = item.OrigensConcatenadas;
				row["Categoria"] = item.CategoriasConcatenadas;
				row["Competencia"] = item.CompetenciasConcatenadas;
				row["CargaHoraria"] = item.CargaHoraria.ObterCargaHorariaNoFormatoHHmm();
				row["CargaHorariaDecimal"] = UtilitarioGeral.ObtenhaCargaHorariaDecimal(item.CargaHorariaDecimalNova);
				row["TipoDeCursoOnline"] = item.TipoDeCursoOnline;
				row["CursoStatus"] = item.CursoStatus;
				row["Grupo"] = item.Grupo;
				row["NomeTurma"] = item.NomeTurma;
				row["DataInicio"] = item.DataDeInicio;
				row["DataFim"] = item.DataDeTermino;
				// A zero seat count is written as an empty cell. A null seat count is written as
				// an empty string through ToString.
				row["NumeroVagas"] = item.NumeroDeVagas == 0 ? "" : item.NumeroDeVagas.ToString();
				row["NumeroVagasDisponiveis"] = VagasDisponiveis;
				row["QtdeInscritos"] = item.QtdeInscritos;
				row["QtdePedentes"] = item.QtdePendentes;
				row["EmAndamento"] = item.EmAndamento;
				row["Concluido"] = item.Concluido;
				row["Reprovado"] = item.Reprovado;
				row["QtdeTreinadosObrigatorio"] = QtdeTreinadosObrigatorio;
				row["QtdeTreinadosVoluntario"] = QtdeTreinadosVoluntario;
				row["MediaAvaliacaoPre"] = item.MediaAvaliacaoPre;
				row["MediaAvaliacaoPos"] = item.MediaAvaliacaoPos;
				row["Pesquisa"] = item.Pesquisa == 0 ? "" : item.Pesquisa.ToString();

				dataTable.Rows.Add(row);
			}
			#endregion

			if (dataTable.Rows.Count > 0)
			{
				worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
			}
		}

		/// <summary>
		/// Matches only records with a positive company id equal to the filter's company. A record
		/// with company id 0 or below never matches, even if the filter also holds 0.
		/// </summary>
		private bool ValidarEmmpresa(RelatorioCursoOnlineUsuarios c)
		{

			if (c.IdEmpresa > 0)
			{
				return c.IdEmpresa == _filtros.IdEmpresa;
			}
			return false;
		}

		/// <summary>
		/// Completed records are compared by conclusion date. All other statuses are compared by
		/// registration date.
		/// </summary>
		private bool ValidarDataInicio(RelatorioCursoOnlineUsuarios registro)
		{
			if (registro.Status != CursoUsuarioStatus.Concluido)
				return registro.DataDoRegistro >= _filtros.DataRealiazacaoDe;
			return registro.DataDeConclusao >= _filtros.DataRealiazacaoDe;
		}


		/// <summary>
		/// Same date choice as the start check, compared against the end of the filtered period.
		/// </summary>
		private bool ValidarDataFim(RelatorioCursoOnlineUsuarios registro)
		{
			if (registro.Status != CursoUsuarioStatus.Concluido)
				return registro.DataDoRegistro <= _filtros.DataRealiazacaoAte;
			return registro.DataDeConclusao <= _filtros.DataRealiazacaoAte;
		}

		private partial class AbaTreinamentos
		{
			public int IdCurso { get; set; }
			public string NomeDoCurso { get; set; }
			public string Instituicao { get; set; }
			public string OrigensConcatenadas { get; set; }
			public string CategoriasConcatenadas { get; set; }
			public string CompetenciasConcatenadas { get; set; }
			public string CargaHoraria { get; set; }
			public string TipoDeCursoOnline { get; set; }
			public int QuantidadeDeTurmas { get; set; }
			public int PublicoObrigatorioTotal { get; set; }
			public int PublicoObrigatorioPendente { get; set; }
			public int InscricoesTotal { get; set; }
			public int InscricoesConcluido { get; set; }
		}
	}
}
