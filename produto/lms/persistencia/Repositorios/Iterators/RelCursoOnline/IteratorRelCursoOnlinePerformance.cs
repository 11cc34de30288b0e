using System;
using System.Collections.Generic;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelCursoOnline
{
    /// <summary>
    /// Walks the records of the online course users report in batches. tipoData tells which date
    /// the period filters: 0 enrolment, 1 completion, 2 start.
    /// </summary>
    public class IteratorRelCursoOnlinePerformance
    {
        private readonly FiltrosRelatorioCursosDTO _filtros;
        private readonly int _tipoData;
        private readonly bool _habilitarColunasScorm;

        public IteratorRelCursoOnlinePerformance(FiltrosRelatorioCursosDTO filtros, int tipoData, bool habilitarColunasScorm)
        {
            _filtros = filtros;
            _tipoData = tipoData;
            _habilitarColunasScorm = habilitarColunasScorm;
        }

        /// <summary>
        /// Adds the next batch of records to the list; false when there was none left.
        /// </summary>
        public bool ObtenhaListaProximo(ref List<RelatorioCursoOnlineUsuarioDTO> usuarios)
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }

        public void FinalizeIterator()
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }
    }
}
