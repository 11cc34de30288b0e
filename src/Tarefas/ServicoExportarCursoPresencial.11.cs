using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.persistencia.Infra.Excecoes;
using br.ixvanor.produto.geradorderelatorios.Infraestrutura.Transacao;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Interfaces;
using br.ixvanor.produto.lms.dominio._interfaces;
using br.ixvanor.produto.lms.persistencia.Repositorios.Aggregates.CaptacaoExecucao;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Captacao;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Desenvolvimento;
using br.ixvanor.produto.geradorderelatorios.Infraestrutura.Excecao;
using br.ixvanor.produto.lms.aplicacao.DTOPadrao;
using br.ixvanor.produto.lms.aplicacao.Interfaces;
using br.ixvanor.produto.portifolio.aplicacao.DTOPadrao;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Writes one worksheet row per participation starting at A5, with a variable number of
        /// department-level columns between the learner data and the company data.
        /// </summary>
        private void PreencherAbaParticipacaoPresencial(ExcelWorksheet worksheet, List<RelUsuariosDTO> relatorio)
        {
            // The column count is read from the template's existing used range, so each row must
            // not hold more values than the template has columns.
            var colunaLimite = worksheet.Dimension.End.Column;
            var dtParticipacao = new DataTable();
            // The level count comes from the first learner that has any levels. Learners with
            // fewer levels are padded with blanks, and any extra levels would add values past the
            // fixed column set.
            var qtdDepartamentoNiveis = relatorio.Any(x => x.DepartamentoNiveis.Any()) ? relatorio.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0;
            for (int i = 0; i < colunaLimite; i++)
            {
                // Columns 7 and 39 are typed double so the decimal workload lands in Excel as a
                // number. Column 7 matches tempoTotal's position in the row.
                if ((i == 7) || i == 39)
                {
                    dtParticipacao.Columns.Add(string.Format("Coluna_{0}", i), typeof(double));
                }
                else
                {
                    dtParticipacao.Columns.Add(string.Format("Coluna_{0}", i), typeof(string));
                }
            }

            var ids = relatorio.Select(item => item.IdUsuario).Distinct().ToList();
            // The responsible-body lookup is built once for all distinct learners rather than per
            // row.
            var orgaoResponsavel = new CacheOrgaoResponsavel(_idiomaCorrente.Id, ids);

            foreach (var participacao in relatorio)
            {
                //Converte o tempo de HH:MM para um valor Double no padrão HH.ss Ex: 8:30 = 8.5
                var cargaHora = Convert.ToDouble(participacao.CargaHoraria.Split(':')[0]);
                // Minutes become a fraction of an hour, so "8:30" gives 8 + 30/60 = 8.5. A
                // workload without ":" makes index 1 throw.
                var cargaMinuto = Convert.ToDouble(participacao.CargaHoraria.Split(':')[1]) / 60;
                var tempoTotal = cargaHora + cargaMinuto;

                var linhaEscrita = new List<object>();

                linhaEscrita.AddRange(new object[]
                {
                        participacao.IdCurso,
                        participacao.CursoNome,
                        participacao.CategoriasCurso,
                        participacao.CompetenciasCurso,
                        participacao.CursoOrigem,
                        participacao.CursoTipo,
                        participacao.CargaHoraria,
                        tempoTotal,
                        participacao.Aula,
                        participacao.Turma,
                        participacao.Data,
                        participacao.Instituicao,
                        participacao.Documento,
                        participacao.Email,
                        participacao.Matricula,
                        participacao.Nome,
                        participacao.Situacao,
                    });

                for (int i = 0; i < qtdDepartamentoNiveis; i++)
                {
                    // Missing levels and the literal text "null" both become empty cells, which
                    // keeps every later column in the same place for every learner.
                    if (!participacao.DepartamentoNiveis.Any() || participacao.DepartamentoNiveis.Count() <= i)
                        linhaEscrita.Add("");
                    else if (participacao.DepartamentoNiveis[i] == "null")
                        linhaEscrita.Add("");
                    else linhaEscrita.Add(participacao.DepartamentoNiveis[i]);
                }

                linhaEscrita.AddRange(new object[]
                {
                        participacao.Empresa,
                        participacao.Unidade,
                        participacao.CargoNivel,
                        participacao.Cargo,
                        participacao.Sexo,
                        participacao.Admissao,
                        participacao.PublicoAlvo,
                        orgaoResponsavel.ObtenhaOrgaoResponsavel(participacao.IdUsuario),
                        participacao.NomeDoLider,
                        participacao.DocumentoDoLider,
                        participacao.EmailDoLider,
                        participacao.MatriculaDoLider,
                        participacao.Presenca,
                        participacao.Justificativa,
                        participacao.Reciclagem,
                        participacao.MediaPreTeste,
                        participacao.MediaPosTeste,
                        participacao.PesquisaDeReacao,
                    });

                dtParticipacao.Rows.Add(linhaEscrita.ToArray());
            }

            // An empty report still gets one blank row, so the bolded cell below lands on row 6.
            if (!relatorio.Any())
                dtParticipacao.Rows.Add();

            worksheet.Cells["A5"].LoadFromDataTable(dtParticipacao, false);

            // This bolds column F on the first row after the data, counting from row 5.
            worksheet.Cells[$"F{dtParticipacao.Rows.Count + 5}"].Style.Font.Bold = true;
        }
    }
}
