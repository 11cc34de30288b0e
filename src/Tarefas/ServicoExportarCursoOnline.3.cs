using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using OfficeOpenXml;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        private static void PreencherAbaTreinamentos(ExcelWorksheet worksheet, ICollection<AbaTreinamentos> relatorio)
        {
            // The column order sets the sheet column order. The 27 columns map to A through AA,
            // starting at A.
            var dataTable = new DataTable();
            dataTable.Columns.Add("IdCurso", typeof(int));
            dataTable.Columns.Add("NomeDoCurso", typeof(string));
            dataTable.Columns.Add("Instituicao", typeof(string));
            dataTable.Columns.Add("OrigensConcatenadas", typeof(string));
            dataTable.Columns.Add("CategoriasConcatenadas", typeof(string));
            dataTable.Columns.Add("CompetenciasConcatenadas", typeof(string));
            dataTable.Columns.Add("CargaHoraria(HH:MM)", typeof(string));
            dataTable.Columns.Add("CargaHoraria(decimal)", typeof(decimal));
            dataTable.Columns.Add("TipoDeCursoOnline", typeof(string));
            dataTable.Columns.Add("QuantidadeDeTurmas", typeof(int));
            dataTable.Columns.Add("PublicoObrigatorioTotal", typeof(int));
            dataTable.Columns.Add("PublicoObrigatorioPendente", typeof(int));
            dataTable.Columns.Add("InscricoesTotal", typeof(int));
            dataTable.Columns.Add("InscricoesAIniciar", typeof(int));
            dataTable.Columns.Add("InscricoesEmAndamento", typeof(int));
            dataTable.Columns.Add("InscricoesConcluido", typeof(int));
            dataTable.Columns.Add("InscricoesReprovado", typeof(int));
            dataTable.Columns.Add("TreinadosObrigatorio", typeof(int));
            dataTable.Columns.Add("TreinadosVoluntario", typeof(int));
            dataTable.Columns.Add("MediaAvaliacoesPre", typeof(string));
            dataTable.Columns.Add("MediaAvaliacoesPos", typeof(string));
            dataTable.Columns.Add("PesquisasRespondidas", typeof(string));
            dataTable.Columns.Add("CertificacoesTotal", typeof(int));
            dataTable.Columns.Add("CertificacoesUsuariosUnicos", typeof(int));
            dataTable.Columns.Add("CertificadosAtivos", typeof(string));
            dataTable.Columns.Add("CertificadosEmRenovacao", typeof(string));
            dataTable.Columns.Add("CertificadosExpirados", typeof(string));

            foreach (var item in relatorio)
            {
                var horas = Convert.ToDouble(item.CargaHoraria.Split(':')[0]);
                var minutos = Convert.ToDouble(item.CargaHoraria.Split(':')[1]) / 60;
                var cargaHoraria = horas + minutos;

                // The values are positional and must follow the column order declared above. A
                // type mismatch, such as text in an int column, throws here. The double workload
                // is stored in the decimal column.
                dataTable.Rows.Add(item.IdCurso, item.NomeDoCurso, item.Instituicao, item.OrigensConcatenadas,
                                   item.CategoriasConcatenadas, item.CompetenciasConcatenadas, item.CargaHoraria,
                                   cargaHoraria, item.TipoDeCursoOnline, item.QuantidadeDeTurmas,
                                   item.PublicoObrigatorioTotal, item.PublicoObrigatorioPendente, item.InscricoesTotal,
                                   item.InscricoesAIniciar, item.InscricoesEmAndamento, item.InscricoesConcluido,
                                   item.InscricoesReprovado, item.TreinadosObrigatorio, item.TreinadosVoluntario,
                                   item.MediaAvaliacoesPre, item.MediaAvaliacoesPos, item.PesquisasRespondidas,
                                   item.CertificacoesTotal, item.CertificacoesUsuariosUnicos, item.CertificadosAtivos,
                                   item.CertificadosEmRenovacao, item.CertificadosExpirados);
            }

            // With no courses, one row of nulls is written, so the sheet still gets a blank data
            // row at row 5.
            if (!relatorio.Any())
            {
                dataTable.Rows.Add();
            }

            // Passing false writes no header row, so data starts exactly at row 5. Each course
            // takes one row from there down, and anything already in those cells is overwritten.
            worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
        }
    }
}
