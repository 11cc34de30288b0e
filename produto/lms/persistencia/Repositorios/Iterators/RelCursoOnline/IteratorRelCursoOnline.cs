using System.Collections.Generic;
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using Dapper;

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
        private SqlConnection _conexao;
        private IEnumerator<RelatorioCursoOnlineUsuarioDTO> _registros;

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
            if (_registros == null)
            {
                _conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura());
                _registros = _conexao.Query<RelatorioCursoOnlineUsuarioDTO>(SqlRelatorioCursoOnline.Usuarios, SqlRelatorioCursoOnline.Parametros(_filtros, _tipoData), buffered: false).GetEnumerator();
            }

            return _registros.MoveNext() ? _registros.Current : null;
        }

        public void FinalizeIterator()
        {
            _registros?.Dispose();
            _conexao?.Dispose();
        }
    }
}
