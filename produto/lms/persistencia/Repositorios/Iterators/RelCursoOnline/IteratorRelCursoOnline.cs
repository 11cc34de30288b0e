using System;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelCursoOnline
{
    /// <summary>
    /// Walks the records of the online course users report one at a time. tipoData tells which
    /// date the period filters: 0 enrolment, 1 completion, 2 start.
    /// </summary>
    public class IteratorRelCursoOnline
    {
        private readonly FiltrosRelatorioCursosDTO _filtros;
        private readonly int _tipoData;
        private readonly bool _habilitarColunasScorm;

        public IteratorRelCursoOnline(FiltrosRelatorioCursosDTO filtros, int tipoData, bool habilitarColunasScorm)
        {
            _filtros = filtros;
            _tipoData = tipoData;
            _habilitarColunasScorm = habilitarColunasScorm;
        }

        /// <summary>
        /// The next record, or null after the last one.
        /// </summary>
        public RelatorioCursoOnlineUsuarioDTO ObtenhaProximo()
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }

        public void FinalizeIterator()
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }
    }
}
