using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Interfaces;
using br.ixvanor.produto.core.infra.Arquivos;
using br.ixvanor.produto.lms.aplicacao.Servicos.RelatorioSatcp.Interfaces;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.persistencia.Repositorio;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.contrato.RelatorioSatcp.Mappings;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoPresencial : IExportarCursoPresencial
    {
        /// <summary>
        /// Writes one row per class of the report into the worksheet, starting at A5. Each item is
        /// read dynamically, so it must expose every member used below.
        /// </summary>
        private void PreencherAbaTurmas(ExcelWorksheet worksheet, List<object> relatorio)
        {
            // Columns map to sheet columns A onward in the order they are added. Rows.Add below is
            // positional, so adding, removing or reordering a column here needs the same change
            // there.
            var dataTable = new DataTable();
            dataTable.Columns.Add("ID", typeof(int));
            dataTable.Columns.Add("TITULO", typeof(string));
            dataTable.Columns.Add("CATEGORIA", typeof(string));
            dataTable.Columns.Add("COMPETENCIA", typeof(string));
            dataTable.Columns.Add("ORIGEM", typeof(string));
            dataTable.Columns.Add("TIPO", typeof(string));
            dataTable.Columns.Add("CargaHoraria(HH:MM)", typeof(string));
            dataTable.Columns.Add("CargaHoraria(decimal)", typeof(decimal));
            dataTable.Columns.Add("AULA", typeof(string));
            dataTable.Columns.Add("TITULO_TURMA", typeof(string));
            dataTable.Columns.Add("QTD_VAGAS", typeof(int));
            dataTable.Columns.Add("QTD_VAGAS_DISPONIVEIS", typeof(int));
            dataTable.Columns.Add("INSTRUTOR", typeof(string));
            dataTable.Columns.Add("TUTOR", typeof(string));
            dataTable.Columns.Add("INICIO", typeof(string));
            dataTable.Columns.Add("FIM", typeof(string));
            dataTable.Columns.Add("STATUS", typeof(string));
            dataTable.Columns.Add("NUMERO_VAGAS_PREVISTAS", typeof(int));
            dataTable.Columns.Add("INSCRITOS", typeof(int));
            dataTable.Columns.Add("INSC_OBRIGATORIO", typeof(int));
            dataTable.Columns.Add("INSC_VOLUNTARIO", typeof(int));
            dataTable.Columns.Add("INSC_PENDENTES", typeof(int));
            dataTable.Columns.Add("INSC_REPROVADOS", typeof(int));
            dataTable.Columns.Add("INSC_DISPENSADOS", typeof(int));
            dataTable.Columns.Add("LISTA_ESPERA", typeof(int));
            dataTable.Columns.Add("TREIN_TOTAL", typeof(int));
            dataTable.Columns.Add("TREIN_OBRIGATORIO", typeof(int));
            dataTable.Columns.Add("TREIN_VOLUNTARIO", typeof(int));
            dataTable.Columns.Add("ABS_TOTAL", typeof(string));
            dataTable.Columns.Add("ABS_OBRIGATORIO", typeof(string));
            dataTable.Columns.Add("ABS_VOLUNTARIO", typeof(string));
            dataTable.Columns.Add("AVAL_MEDIAPRE", typeof(string));
            dataTable.Columns.Add("AVAL_MEDIAPOS", typeof(string));
            dataTable.Columns.Add("AVAL_PESQUISAREACAO", typeof(string));
            // Members are bound at runtime. A missing or misspelled member throws only when the
            // loop reaches it.
            foreach (dynamic row in relatorio)
            {
                double carga_horaria = Convert.ToDouble(row.CargaHoraria.Split(':')[0]);
                double carga_horaria_minuto = Convert.ToDouble(row.CargaHoraria.Split(':')[1]) / 60;
                // For example, "02:30" gives 2 + 30/60 = 2.5 hours in decimal form.
                var carga_horaria_completa = carga_horaria + carga_horaria_minuto;
                // The values must follow the column order above. The double total is converted to
                // the decimal column's type when it is added.
                dataTable.Rows.Add(
                    row.IdCurso,
                    row.NomeCurso,
                    row.CategoriasCurso,
                    row.CompetenciasCurso,
                    row.Origem,
                    row.Tipo,
                    row.CargaHoraria,
                    carga_horaria_completa,
                    row.NomeAula,
                    row.NomeTurma,
                    row.QuantidadeVagasTurma,
                    row.QuantidadeVagasDisponiveis,
                    row.Instrutor,
                    row.Tutor,
                    row.DataInicioTurma,
                    row.DataFimTurma,
                    row.Status,
                    row.NumeroDeVagasPrevistas,
                    row.InscricoesTotal,
                    row.InscricoesObrigatorio,
                    row.InscricoesVoluntario,
                    row.InscricoesPendentes,
                    row.InscricoesReprovados,
                    row.InscricoesDispensados,
                    row.QtdListaEspera,
                    row.TreinadosTotal,
                    row.TreinadosObrigatorio,
                    row.TreinadosVoluntario,
                    row.AbsenteismoTotal,
                    row.AbsenteismoObrigatorio,
                    row.AbsenteismoVoluntario,
                    row.AvaliacoesMediaPreTeste,
                    row.AvaliacoesMediaPosTeste,
                    row.AvaliacoesPesquisaReacao
                );
            }
            // An empty report still gets one row of nulls, so the sheet shows a blank line instead
            // of nothing.
            if (!relatorio.Any()) dataTable.Rows.Add();
            // Headers are not written (false), so rows 1 to 4 of the sheet are left as they are.
            worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
            // This is the row right after the data. For example, 3 data rows fill rows 5 to 7, so
            // F8 is made bold. With an empty report, the blank row sits at row 5 and F6 is made
            // bold.
            worksheet.Cells[$"F{dataTable.Rows.Count + 5}"].Style.Font.Bold = true;
        }
    }
}
