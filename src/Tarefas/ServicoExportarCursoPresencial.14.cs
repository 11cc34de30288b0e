using Castle.Core.Internal;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using br.ixvanor.produto.core.infra.Extensoes;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : Interfaces.IExportarCursoPresencial
    {

        /// <summary>
        /// Writes one row per learner into the sheet starting at A5. The column count comes from
        /// the sheet's used range, so the template header must already span every column this
        /// method fills.
        /// </summary>
        private void PreencherAbaParticipacaoOnline(ExcelWorksheet worksheet, List<RelUsuariosDTO> relatorio)
        {
            int numColunas = worksheet.Dimension.End.Column; //total of columns
            // Every row gets as many level columns as the first learner that has any levels. A
            // learner with fewer gets blanks, and extra levels beyond that count are dropped.
            var qtdNiveisDepartamento = relatorio.Any(x => x.DepartamentoNiveis.Any()) ? relatorio.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0; //Retorna quantidade de Organograma Nivel

            DataTable table = new DataTable();
            for (int i = 0; i < numColunas; i++)
            {
                if (i.Equals(0))
                {
                    // Column 0 is the course id, which is typed as an integer.
                    table.Columns.Add(String.Format("Coluna_{0}", i), typeof(int));
                }
                else if (i.Equals(7))
                {
                    // Column 7 holds the decimal workload, typed Double so the cell stays numeric.
                    table.Columns.Add(String.Format("Coluna_{0}", i), typeof(Double));
                }
                else
                {
                    table.Columns.Add(String.Format("Coluna_{0}", i), typeof(string));
                }
            }

            foreach (var usuario in relatorio)
            {
                // CargaHoraria must be "hours:minutes", otherwise Split or Convert throws. For
                // example, "02:30" gives 2 + 30/60 = 2.5.
                double a = Convert.ToDouble(usuario.CargaHoraria.Split(':')[0]);
                double b = Convert.ToDouble(usuario.CargaHoraria.Split(':')[1]) / 60;
                double cargaHorariaEmHoras = a + b;
                var linha = new List<object>();
                linha.AddRange(new object[]
                {
                usuario.IdCurso,
                usuario.CursoNome,
                usuario.CategoriasCurso,
                usuario.CompetenciasCurso,
                usuario.CursoOrigem,
                usuario.CursoTipo,
                usuario.CargaHoraria,
                cargaHorariaEmHoras,
                usuario.Aula,
                usuario.Turma,
                usuario.CursoTipoTurma,
                usuario.Data,
                usuario.Instituicao,
                usuario.Documento,
                usuario.Email,
                usuario.Matricula,
                usuario.Nome,
                usuario.Situacao
                });

                for (var i = 0; i < qtdNiveisDepartamento; i++)
                {
                    if (!usuario.DepartamentoNiveis.Any() || usuario.DepartamentoNiveis.Length <= i)
                    {
                        linha.Add("");
                    }
                    else
                    {
                        // The literal text "null" marks a missing level and is written as an empty
                        // cell.
                        if (usuario.DepartamentoNiveis[i] == "null")
                        {
                            linha.Add("");
                        }
                        else
                        {
                            linha.Add(usuario.DepartamentoNiveis[i]);
                        }
                    }
                }


                linha.AddRange(new object[]
                {
                usuario.Empresa,
                usuario.Unidade,
                usuario.CargoNivel,
                usuario.Cargo,
                usuario.Sexo,
                usuario.Admissao,
                usuario.PublicoAlvo,
                usuario.DocumentoDoLider,
                usuario.EmailDoLider,
                usuario.MatriculaDoLider,
                usuario.NomeDoLider,
                usuario.TotalVideos.ToString(),
                usuario.VideosAssistidos.ToString(),
                usuario.Andamento,
                usuario.UltimoAcesso,
                usuario.Conclusao,
                usuario.MediaPreTeste,
                usuario.MediaPosTeste,
                usuario.PesquisaDeReacao
                });

                // Rows.Add throws if the row has more values than the table has columns.
                table.Rows.Add(linha.ToArray());
            }

            if (!relatorio.Any())
            {
                // With no learners, one row of default values is written so the sheet still gets a
                // row.
                table.Rows.Add(new object[0]);
            }

            worksheet.Cells["A5"].LoadFromDataTable(table, false);
            // The row count plus 5 points to the first row after the data, since the data starts
            // at row 5.
            worksheet.Cells[$"F{table.Rows.Count + 5}"].Style.Font.Bold = true;
        }
    }
}
