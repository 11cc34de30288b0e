using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OfficeOpenXml;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        private void PreencherAbaTreinamentos(ExcelWorksheet worksheet, List<dynamic> relatorio)
        {
            // Column order must match the argument order in Rows.Add below. Column 7 ("Tipo") ends
            // up in sheet column G, which the bold step at the end relies on.
            var dataTable = new DataTable();
            dataTable.Columns.Add("Id", typeof(int));
            dataTable.Columns.Add("Titulo", typeof(string));
            dataTable.Columns.Add("Instituicao", typeof(string));
            dataTable.Columns.Add("CategoriasCurso", typeof(string));
            dataTable.Columns.Add("CompetenciasCurso", typeof(string));
            dataTable.Columns.Add("Origem", typeof(string));
            dataTable.Columns.Add("Tipo", typeof(string));
            dataTable.Columns.Add("CargaHoraria(HH:MM)", typeof(string));
            dataTable.Columns.Add("CargaHoraria(decimal)", typeof(decimal));
            dataTable.Columns.Add("QuantidadeDeAulas", typeof(int));
            dataTable.Columns.Add("QuantidadeDeTurmas", typeof(int));
            dataTable.Columns.Add("PublicoObrigatorioTotal", typeof(int));
            dataTable.Columns.Add("PublicoObrigatorioPendente", typeof(int));
            dataTable.Columns.Add("AlunosInscritosVideoTotal", typeof(int));
            dataTable.Columns.Add("AlunosInscritosVideoObrigatorio", typeof(int));
            dataTable.Columns.Add("AlunosInscritosVideoVoluntario", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosVideoTotal", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosVideoObrigatorio", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosVideoVoluntario", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialTotal", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialObrigatorio", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialVoluntario", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialPendente", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialReprovado", typeof(int));
            dataTable.Columns.Add("AlunosInscritosPresencialDispensados", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosPresencialTotal", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosPresencialObrigatorio", typeof(int));
            dataTable.Columns.Add("AlunosTreinadosPresencialVoluntario", typeof(int));
            dataTable.Columns.Add("AbsenteismoTotal", typeof(int));
            dataTable.Columns.Add("AbsenteismoObrigatorio", typeof(int));
            dataTable.Columns.Add("AbsenteismoVoluntario", typeof(int));
            dataTable.Columns.Add("MediaAvaliacoesPre", typeof(string));
            dataTable.Columns.Add("MediaAvaliacoesPos", typeof(string));
            dataTable.Columns.Add("PesquisaDeReacao", typeof(string));
            dataTable.Columns.Add("PossuiRenovacao", typeof(string));
            dataTable.Columns.Add("RealizacaoIlimitada", typeof(string));
            dataTable.Columns.Add("ExpiraEm", typeof(string));
            dataTable.Columns.Add("InicioPeriodoRenovacao", typeof(string));
            dataTable.Columns.Add("QtdTotalCertificados", typeof(int));
            dataTable.Columns.Add("QtdUsuariosUnicos", typeof(int));
            dataTable.Columns.Add("QtdTotalCertificadosAtivos", typeof(int));
            dataTable.Columns.Add("QtdTotalCertificadosRenovacao", typeof(int));
            dataTable.Columns.Add("QtdTotalCertificadosExpirados", typeof(int));

            foreach (var curso in relatorio)
            {
                // CargaHoraria must be an "HH:MM" string. Without a ':' the [1] index below
                // throws, and a null value fails at run time through the dynamic binder.
                double cargaHoraria = (double)Convert.ToDouble(curso.CargaHoraria.Split(':')[0]);
                // Minutes become a fraction of an hour. For "12:30", 12 + 30/60 gives 12.5, and
                // "01:45" gives 1.75.
                double cargaMinutos = (double)(Convert.ToDouble(curso.CargaHoraria.Split(':')[1]) / 60);
                // This double goes into the decimal column "CargaHoraria(decimal)". DataTable
                // converts it when the row is added.
                var dataRelativa = cargaHoraria + cargaMinutos;
                // Values are positional and must follow the column list above. The text form of
                // CargaHoraria is kept alongside its decimal form.
                dataTable.Rows.Add(

                        curso.IdCurso,
                        curso.Titulo,
                        curso.Instituicao,
                        curso.CategoriasCurso,
                        curso.CompetenciasCurso,
                        curso.Origem,
                        curso.Tipo,
                        curso.CargaHoraria,
                        dataRelativa,
                        curso.QuantidadeDeAulas,
                        curso.QuantidadeDeTurmas,
                        curso.PublicoObrigatorioTotal,
                        curso.PublicoObrigatorioPendente,
                        curso.AlunosInscritosVideoTotal,
                        curso.AlunosInscritosVideoObrigatorio,
                        curso.AlunosInscritosVideoVoluntario,
                        curso.AlunosTreinadosVideoTotal,
                        curso.AlunosTreinadosVideoObrigatorio,
                        curso.AlunosTreinadosVideoVoluntario,
                        curso.AlunosInscritosPresencialTotal,
                        curso.AlunosInscritosPresencialObrigatorio,
                        curso.AlunosInscritosPresencialVoluntario,
                        curso.AlunosInscritosPresencialPendente,
                        curso.AlunosInscritosPresencialReprovado,
                        curso.AlunosInscritosPresencialDispensados,
                        curso.AlunosTreinadosPresencialTotal,
                        curso.AlunosTreinadosPresencialObrigatorio,
                        curso.AlunosTreinadosPresencialVoluntario,
                        curso.AbsenteismoTotal,
                        curso.AbsenteismoObrigatorio,
                        curso.AbsenteismoVoluntario,
                        curso.MediaAvaliacoesPre,
                        curso.MediaAvaliacoesPos,
                        curso.PesquisaDeReacao,
                        curso.PossuiRenovacao,
                        curso.RealizacaoIlimitada,
                        curso.ExpiraEm,
                        curso.InicioPeriodoRenovacao,
                        curso.QtdTotalCertificados,
                        curso.QtdUsuariosUnicos,
                        curso.QtdTotalCertificadosAtivos,
                        curso.QtdTotalCertificadosRenovacao,
                        curso.QtdTotalCertificadosExpirados
                        );
            }

            // An empty report still gets one row, with every column left at its default. This
            // keeps the bold step pointing at the row after it, so the row index stays Count + 5.
            if (!relatorio.Any())
            {
                dataTable.Rows.Add(new object[] { });
            }

            // Passing false writes no header row, so the first course lands in row 5 with Id in
            // column A.
            worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
            // Data fills rows 5 through Count + 4, so Count + 5 is the first row after the data.
            // For example, 3 courses use rows 5 to 7 and G8 is set bold. With an empty report, the
            // single blank row is row 5 and G6 is bold.
            worksheet.Cells[string.Format("G{0}", dataTable.Rows.Count + 5)].Style.Font.Bold = true;
        }
    }
}
