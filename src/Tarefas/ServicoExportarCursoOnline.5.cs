using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Relatorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Recursos.Conteudos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        private FiltrosRelatorioCursosDTO _filtros;

        private IEnumerable<IRelatorioCursoOnlineCursos> ObterDadosDasTurmas()
        {
            // Keeps only rows with a class. A class passes when its start date or its end date
            // falls inside the period. A null date, or a null bound of the filter, counts as a
            // match. && binds tighter than ||, so each date is checked against both bounds before
            // the two dates are joined. ToList runs the filter once, so later reads do not rerun
            // it.
            return ObterDadosDosCursos().Where(dado => dado.IdTurma != null && (dado.DataInicial == null ||
                    (_filtros.DataRealiazacaoDe == null || dado.DataInicial >= _filtros.DataRealiazacaoDe) &&
                    (_filtros.DataRealiazacaoAte == null || dado.DataInicial <= _filtros.DataRealiazacaoAte))
                    || (dado.DataFinal == null ||
                    (_filtros.DataRealiazacaoDe == null || dado.DataFinal >= _filtros.DataRealiazacaoDe) &&
                    (_filtros.DataRealiazacaoAte == null || dado.DataFinal <= _filtros.DataRealiazacaoAte))).ToList();
        }

        private static void PreencherAbaTurmas(ExcelWorksheet worksheet, ICollection<AbaTurmas> relatorio)
        {
            var dados = new DataTable();

            // Column order must match the argument order of Rows.Add below, because the values are
            // placed by position, not by name.
            dados.Columns.Add("IdCurso", typeof(int));
            dados.Columns.Add("NomeDoCurso", typeof(string));
            dados.Columns.Add("OrigensConcatenadas", typeof(string));
            dados.Columns.Add("CategoriasConcatenadas", typeof(string));
            dados.Columns.Add("CompetenciasConcatenadas", typeof(string));
            dados.Columns.Add("CargaHoraria(HH:MM)", typeof(string));
            dados.Columns.Add("CargaHoraria(decimal)", typeof(decimal));
            dados.Columns.Add("NomeDaTurma", typeof(string));
            dados.Columns.Add("DataInicial", typeof(DateTime));
            dados.Columns.Add("DataFinal", typeof(DateTime));
            dados.Columns.Add("QuantidadeDeVagas", typeof(string));
            dados.Columns.Add("QtdVagasDisponiveis", typeof(string));
            dados.Columns.Add("Inscritos", typeof(int));
            dados.Columns.Add("AIniciar", typeof(int));
            dados.Columns.Add("EmAndamento", typeof(int));
            dados.Columns.Add("Concluido", typeof(int));
            dados.Columns.Add("Reprovado", typeof(int));
            dados.Columns.Add("TreinadosObrigatorio", typeof(int));
            dados.Columns.Add("TreinadosVoluntario", typeof(int));
            dados.Columns.Add("MediaPre", typeof(string));
            dados.Columns.Add("MediaPos", typeof(string));
            dados.Columns.Add("PesquisasRespondidas", typeof(string));

            foreach (var item in relatorio)
            {
                // CargaHoraria is expected as "HH:MM". For example, "02:30" gives 2 + 30/60 = 2.5
                // in the decimal column. A value without ':' throws IndexOutOfRangeException, and
                // a null value throws before any row is added.
                var hora = Convert.ToDouble(item.CargaHoraria.Split(':')[0]);
                var minuto = (Convert.ToDouble(item.CargaHoraria.Split(':')[1]) / 60);
                double CargaHoraria = hora + minuto;
                dados.Rows.Add(
                    item.IdCurso, item.NomeDoCurso, item.OrigensConcatenadas, item.CategoriasConcatenadas, item.CompetenciasConcatenadas, item.CargaHoraria, CargaHoraria,
                    item.NomeDaTurma, item.DataInicial, item.DataFinal, item.QuantidadeDeVagas, item.QtdVagasDisponiveis, item.Inscritos, item.AIniciar, item.EmAndamento,
                    item.Concluido, item.Reprovado, item.TreinadosObrigatorio, item.TreinadosVoluntario, item.MediaPre, item.MediaPos, item.PesquisasRespondidas);
            }

            // With an empty report, one blank row is added, so the sheet still gets a row at A5.
            if (!relatorio.Any())
            {
                dados.Rows.Add();
            }

            // false writes no header row, so data starts exactly at A5.
            worksheet.Cells["A5"].LoadFromDataTable(dados, false);
        }
    }
}
