using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using Castle.Windsor;
using iTextSharp.text;
using iTextSharp.text.pdf;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Combines the course status with the survey and assessment states into one localized
        /// label. A completed course is handled apart because there an open survey next to a
        /// finished assessment still counts as completed. Any combination matched by no branch
        /// throws instead of falling back to a default text.
        /// </summary>
        string ObterStatusDasAvaliacoesGerais(
            CursoUsuarioStatus statusDoUsuario,
            PesquisasUsuarioStatus statusDasPesquisas,
            PesquisasUsuarioStatus statusDasAvaliacoes,
            CertificadoUsuarioStatus StatusDoCertificado)
        {
            if (statusDoUsuario == CursoUsuarioStatus.Concluido)
            {
                // With no valid certificate and both survey and assessment still open, a completed
                // course shows NA rather than an open state.
                if (StatusDoCertificado != CertificadoUsuarioStatus.Valido &&
                    statusDasPesquisas == PesquisasUsuarioStatus.EmAberto &&
                    statusDasAvaliacoes == PesquisasUsuarioStatus.EmAberto)
                {
                    return ObterResource("NA");
                }

                if ((statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.EmAberto &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.EmAberto))
                {
                    return ObterResource("Concluido");
                }

                if ((statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado))
                {
                    return ObterResource("dispensado");
                }

                if ((statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.EmAberto) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.EmAberto &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica))
                {
                    return ObterResource("NA");
                }

                // Reached only after every pairing of Concluido, Dispensado, NaoSeAplica and
                // EmAberto has been tried, so a failed assessment wins only over the combinations
                // left.
                if (statusDasAvaliacoes == PesquisasUsuarioStatus.Reprovado)
                {
                    return ObterResource("reprovado");
                }

                throw new ArgumentOutOfRangeException("statusDasPesquisas");
            }

            // For a course not yet completed, any open part takes priority, so a failed assessment
            // paired with an open survey reads as open.
            if (statusDasPesquisas == PesquisasUsuarioStatus.EmAberto ||
                statusDasAvaliacoes == PesquisasUsuarioStatus.EmAberto)
            {
                return ObterResource("emAberto");
            }

            if (statusDasAvaliacoes == PesquisasUsuarioStatus.Reprovado)
            {
                return ObterResource("reprovado");
            }

            if ((statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido))
            {
                return ObterResource("Concluido");
            }

            if ((statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado))
            {
                return ObterResource("dispensado");
            }

            // Every combination checked in none of the branches above, such as a failed survey
            // next to a concluded assessment, falls through to the exception.
            if (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica)
            {
                return ObterResource("NA");
            }

            throw new ArgumentOutOfRangeException("statusDasPesquisas");
        }

        string ObterStatusDasPesquisas(PesquisasUsuarioStatus statusDasPesquisas)
        {
            switch (statusDasPesquisas)
            {
                case PesquisasUsuarioStatus.NaoSeAplica:
                    return ObterResource("NA");
                case PesquisasUsuarioStatus.EmAberto:
                    return ObterResource("emAberto");
                case PesquisasUsuarioStatus.Concluido:
                    return ObterResource("Concluido");
                case PesquisasUsuarioStatus.Dispensado:
                    return ObterResource("dispensado");
                case PesquisasUsuarioStatus.Reprovado:
                    return ObterResource("reprovado");
                default:
                    throw new ArgumentOutOfRangeException("statusDasPesquisas");
            }
        }

        /// <summary>
        /// Only the late-deadline reason has a text; every other reason yields an empty string.
        /// </summary>
        string ObterMotivoReprovacao(MotivoReprovacao motivo)
        {
            if (motivo.Equals(MotivoReprovacao.PorPrazoEmAtrasoNaTurma))
            {
                return ObterResource("ReprovadoPorPerderOPrazoDaTurma");
            }

            return string.Empty;
        }

        string ObterStatus(CursoUsuarioStatus status)
        {
            switch (status)
            {
                case CursoUsuarioStatus.NaoInscrito:
                    return ObterResource("naoInscrito");
                case CursoUsuarioStatus.NaoIniciado:
                    return ObterResource("aIniciar");
                case CursoUsuarioStatus.EmAndamento:
                    return ObterResource("emAndamento");
                case CursoUsuarioStatus.Concluido:
                    return ObterResource("Concluido");
                case CursoUsuarioStatus.Dispensado:
                    return ObterResource("dispensado");
                case CursoUsuarioStatus.Faltou:
                    return ObterResource("faltou");
                case CursoUsuarioStatus.Pendente:
                    return ObterResource("Pendente");
                case CursoUsuarioStatus.Reprovado:
                    return ObterResource("reprovado");
                // Aprovado is shown with the same in-progress text as EmAndamento.
                case CursoUsuarioStatus.Aprovado:
                    return ObterResource("emAndamento");
                case CursoUsuarioStatus.NaoConcluido:
                    return ObterResource("naoPassou");
                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }

        string ObterSituacao(UsuarioStatus situacao)
        {
            switch (situacao)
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
                case UsuarioStatus.TrocaDeSenhaNecessaria:
                    return ObterResource("trocaDeSenha");

                default:
                    throw new ArgumentOutOfRangeException("situacao");
            }
        }

        /// <summary>
        /// A missing value gives an empty cell instead of the NaoInformado text, so the two stay
        /// distinguishable in the sheet.
        /// </summary>
        string ObterSexo(Sexo? sexo)
        {
            if (!sexo.HasValue)
            {
                return string.Empty;
            }

            switch (sexo.Value)
            {
                case Sexo.Masculino:
                    return ObterResource("masculino");
                case Sexo.Feminino:
                    return ObterResource("feminino");
                case Sexo.NaoInformado:
                    return ObterResource("naoInformado");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Inserts one column per department level at columnStart, then styles header rows 3 and 4
        /// and the row 2 borders over that span. An empty list makes the range end before
        /// columnStart, so callers should pass at least one level.
        /// </summary>
        void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, List<string> departamentoNiveis,
                                               int columnStart)
        {
            int enditems = departamentoNiveis.Count();
            worksheet.InsertColumn(columnStart, enditems);


            Color DarkOrange = ColorTranslator.FromHtml("#E26B0A");
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Font.Bold = true;
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.HorizontalAlignment =
                ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.HorizontalAlignment =
                ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Border.BorderAround(
                ExcelBorderStyle.Thin, Color.Black);
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Fill.BackgroundColor.SetColor(
                DarkOrange);
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Font.Color.SetColor(Color.White);

            worksheet.Cells[2, columnStart, 2, columnStart + enditems - 1].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[2, columnStart, 2, columnStart + enditems - 1].Style.Border.Top.Color.SetColor(Color.Black);


            worksheet.Cells[2, columnStart, 2, columnStart + enditems - 1].Style.Border.Bottom.Style =
                ExcelBorderStyle.Medium;
            worksheet.Cells[2, columnStart, 2, columnStart + enditems - 1].Style.Border.Bottom.Color.SetColor(Color.Black);

            worksheet.Cells[3, columnStart, 3, columnStart + enditems - 1].Style.Border.Bottom.Style =
                ExcelBorderStyle.Medium;
            worksheet.Cells[3, columnStart, 3, columnStart + enditems - 1].Style.Border.Bottom.Color.SetColor(Color.Black);

            int col = columnStart;
            int i = 0;
            while (col < columnStart + enditems)
            {
                worksheet.Cells[3, col].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                worksheet.Cells[4, col].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);

                // Level headers come from resources keyed dep_nivel_0, dep_nivel_1 and so on, one
                // for each inserted column.
                worksheet.SetValue(4, col, ObterResource("dep_nivel_" + i));
                col++;
                i++;
            }
        }

        static void PreencherAbaUsuarios(ExcelWorksheet worksheet, ICollection<AbaUsuarios> relatorio,
                                         List<UsuarioAtributoAdicional> lstUsuarioAtributos)
        {
            var utilizaAtributosAdicionais = lstUsuarioAtributos.Any();
            var quantidadeColunas = worksheet.Dimension.End.Column;

            // All rows are assumed to carry the same number of department levels, so the count is
            // taken from the first row that has any. A report with no levels at all gives 0 and
            // leaves every shifted index at its template value.
            var competenciaCurso = relatorio.Any(x => x.DepartamentoNiveis.Any())
                                       ? relatorio
                                             .First(x => x.DepartamentoNiveis.Any())
                                             .DepartamentoNiveis.Count
                                       : 0;
            if (!utilizaAtributosAdicionais)
            {
                // The fixed positions assume the template layout with the department-level columns
                // already inserted before them, so each index is shifted by competenciaCurso. With
                // three levels, the range deleted is columns 58 through 71 of the sheet.
                worksheet.DeleteColumn(55 + competenciaCurso, 68 + competenciaCurso);
            }

            var dtUsuarios = new DataTable();

            // The column count is read before any row is written, so it reflects the template
            // after the optional deletion above. Every param list built below must have exactly
            // this many entries, or Rows.Add fails or shifts values into the wrong columns.
            for (var i = 0; i < quantidadeColunas; i++)
            {
                // These typed columns must stay in step with the order of values pushed into
                // param. Moving a field in either list without moving its index here writes text
                // into a numeric column or a number into a string one.
                if (i.Equals(0) || i.Equals(33 + competenciaCurso) || i.Equals(34 + competenciaCurso))
                {
                    dtUsuarios.Columns.Add(string.Format("Coluna_{0}", i), typeof (int));
                }
                else if (i.Equals(27 + competenciaCurso) || i.Equals(28 + competenciaCurso) || i.Equals(38 + competenciaCurso) || i.Equals(39 + competenciaCurso))
                {
                    dtUsuarios.Columns.Add(string.Format("Coluna_{0}", i), typeof (decimal));
                }
                else if (i.Equals(7))
                {
                    dtUsuarios.Columns.Add(string.Format("Coluna_{0}", i), typeof (decimal));
                }
                else
                {
                    dtUsuarios.Columns.Add(string.Format("Coluna_{0}", i), typeof (string));
                }
            }

            var listaIdUsuarios = relatorio.Select(item => item.IdUsuario).Distinct().ToList();
            // The cache is built once for every distinct user in the report, so the per-row lookup
            // below does not query per row.
            var cache = new CacheOrgaoResponsavel(_idiomaCorrente.Id, listaIdUsuarios);
            foreach (var dados in relatorio)
            {
                var usuarioAtributo = new DadosAtributoAdicionalDTO();
                if (utilizaAtributosAdicionais)
                {
                    usuarioAtributo = RetornaDadosAdicionais(
                        lstUsuarioAtributos.Where(x => x.Usuario.Id == dados.IdUsuario).ToList());
                }

                // CargaHoraria is expected as "hours:minutes"; a value without a colon throws
                // here. For "02:30", h is 2 and m is 30/60 = 0.5, so horaDoCurso is 2.5.
                var h = Convert.ToDouble(dados.CargaHoraria.Split(':')[0]);
                var m = Convert.ToDouble(dados.CargaHoraria.Split(':')[1])/60;
                var horaDoCurso = (h + m);

                var param = new List<object>();
                param.AddRange(new object[]
                    {
                        dados.IdCurso,
                        dados.NomeDoCurso,
                        dados.OrigensConcatenadas,
                        dados.CategoriasConcatenadas,
                        dados.CompetenciasConcatenadas,

                        dados.TipoDeCursoOnline,
                        dados.CargaHoraria,
                        horaDoCurso,
                        dados.NomeDaTurma,
                        dados.Instituicao,
                        dados.Documento,
                        dados.Matricula,
                        dados.NomeDoUsuario,
                        dados.Email,
                        dados.Situacao
                    });

                for (int i = 0; i < competenciaCurso; i++)
                {
                    // Rows with fewer levels than the widest row are padded with empty strings,
                    // keeping every later value in its own column. The literal text "null" coming
                    // from the data is also written as empty.
                    if (!dados.DepartamentoNiveis.Any() || dados.DepartamentoNiveis.Count() <= i)
                    {
                        param.Add("");
                    }
                    else if (dados.DepartamentoNiveis[i] == "null")
                    {
                        param.Add("");
                    }
                    else
                    {
                        param.Add(dados.DepartamentoNiveis[i]);
                    }
                }

                // The two branches differ in more than the trailing attribute fields. Only this
                // one writes the responsible-body lookup and DataDeInscricao, so the column
                // layouts of the two sheets do not line up field for field.
                if (!utilizaAtributosAdicionais)
                {
                    param.AddRange(new object[]
                        {
                            dados.NomeDaEmpresa,
                            dados.NomeDaUnidade,
                            dados.NomeDoCargo,
                            dados.NomeDoNivelDoCargo,
                            dados.Sexo,
                            dados.DataDeAdmissao,
                            dados.PublicoAlvo,

                            cache.ObtenhaOrgaoResponsavel(dados.IdUsuario),
                            dados.DocumentoDoLider,
                            dados.MatriculaDoLider,
                            dados.NomeDoLider,
                            dados.EmailDoLider,
                            dados.Andamento,
                            dados.Nota,
                            dados.DataDeInscricao,
                            dados.DataDeInicio,
                            dados.DataDeConclusao,
                            dados.HoraDeConclusao,
                            dados.Rodada,
                            dados.NumeroRodada,
                            dados.ValidadeDoCertificado,
                            dados.DataDeLiberacaoDaRenovacaoDoCertificado,
                            dados.DataDeExpiracaoDoCertificado,
                            dados.StatusDoCertificado,
                            dados.MediaPre,
                            dados.MediaPos,
                            dados.StatusDasPesquisas,
                            dados.StatusCurso,
                            dados.StatusAvaliacaoPos,
                            dados.Status,
                            dados.Observacao
                        });
                }
                else
                {
                    param.AddRange(new object[]
                        {
                            dados.NomeDaEmpresa,
                            dados.NomeDaUnidade,
                            dados.NomeDoCargo,
                            dados.NomeDoNivelDoCargo,
                            dados.Sexo,
                            dados.DataDeAdmissao,
                            dados.PublicoAlvo,

                            dados.DocumentoDoLider,
                            dados.MatriculaDoLider,
                            dados.NomeDoLider,
                            dados.EmailDoLider,

                            dados.Andamento,
                            dados.Nota,
                            dados.DataDeInicio,
                            dados.DataDeConclusao,
                            dados.HoraDeConclusao,
                            dados.Rodada,
                            dados.NumeroRodada,
                            dados.ValidadeDoCertificado,
                            dados.DataDeLiberacaoDaRenovacaoDoCertificado,
                            dados.DataDeExpiracaoDoCertificado,
                            dados.StatusDoCertificado,
                            dados.MediaPre,
                            dados.MediaPos,
                            dados.StatusDasPesquisas,
                            dados.StatusCurso,
                            dados.StatusAvaliacaoPos,
                            dados.Status,
                            dados.Observacao,

                            usuarioAtributo.Clio,
                            usuarioAtributo.CodigoCliente,
                            usuarioAtributo.Estabelecimento,
                            usuarioAtributo.NomeAgente,
                            usuarioAtributo.Filial,
                            usuarioAtributo.NomeFilial,
                            usuarioAtributo.Regiao,
                            usuarioAtributo.DataInicioRelacionamento,
                            usuarioAtributo.Nucleo,
                            usuarioAtributo.CentroLucro,
                            usuarioAtributo.NomeCentroLucro,
                            usuarioAtributo.CanalLogin,
                            usuarioAtributo.LoginMaster,
                            usuarioAtributo.Marca
                        });
                }

                dtUsuarios.Rows.Add(param.ToArray());
            }

            // Corrige bug da biblioteca quando faz o load from de um data table vazio
            if (!relatorio.Any())
            {
                dtUsuarios.Rows.Add();
            }

            // Data starts at row 5 because rows 1 to 4 hold the title, the issue date and the two
            // header rows filled by AdicionarColunasDepartamentoNivel. The false flag keeps the
            // DataTable column names from being printed as a header.
            worksheet.Cells["A5"].LoadFromDataTable(dtUsuarios, false);
        }

        void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            worksheet.SetValue("B1", ObterResource("relatorioTreinamentosOnlineRealizados"));
            // The issue date uses the server's current culture and local time.
            worksheet.SetValue("L1",
                               string.Format("{0} {1}", ObterResource("relatorioEmitidoEm"),
                                             DateTime.Now.ToShortDateString()));

            // The logo is scaled to 255 by 88 and anchored at row 0, column 1, next to the title
            // written in B1.
            var logo = logoCliente.Redimensionar(255, 88);
            var picture = worksheet.Drawings.AddPicture("logoCliente", logo);
            picture.SetPosition(0, 1);
        }
    }
}
