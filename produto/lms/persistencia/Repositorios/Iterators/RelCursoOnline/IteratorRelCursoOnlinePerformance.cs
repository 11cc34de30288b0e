using System.Collections.Generic;
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelCursoOnline
{
    /// <summary>
    /// Walks the records of the online course users report in batches. tipoData tells which date
    /// the period filters: 0 enrolment, 1 completion, 2 start.
    /// </summary>
    public class IteratorRelCursoOnlinePerformance
    {
        private const int TAMANHODOLOTE = 10000;
        private readonly FiltrosRelatorioCursosDTO _filtros;
        private readonly int _tipoData;
        private readonly bool _habilitarColunasScorm;
        private SqlConnection _conexao;
        private IEnumerator<RelatorioCursoOnlineUsuarioDTO> _registros;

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
            if (_registros == null)
            {
                _conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura());
                // The reports' 30-minute command timeout (SessionFactoryConsole): every record is read in one query.
                _registros = _conexao.Query<RelatorioCursoOnlineUsuarioDTO>(SqlRelatorioCursoOnline.Usuarios, SqlRelatorioCursoOnline.Parametros(_filtros, _tipoData), buffered: false, commandTimeout: 1800).GetEnumerator();
            }

            var lidos = 0;
            while (lidos < TAMANHODOLOTE && _registros.MoveNext())
            {
                usuarios.Add(_registros.Current);
                lidos++;
            }

            return lidos > 0;
        }

        public void FinalizeIterator()
        {
            _registros?.Dispose();
            _conexao?.Dispose();
        }
    }
}
