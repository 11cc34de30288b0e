/*
 * Runs the RelatorioCursoOnlineSimplificado stored procedure against the read-only database and
 * maps each returned row onto RelatorioCursoOnlineSimplificado through Dapper. Each call opens and
 * disposes its own connection. The query therefore runs apart from the unit of work's NHibernate
 * session.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioCursoOnlineSimplificado : IRepositorioRelatorioCursoOnlineSimplificado
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;

        public RepositorioRelatorioCursoOnlineSimplificado(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
        }

        /// <summary>
        /// The rows of the procedure RelatorioCursoOnlineSimplificado: tipoData 1 filters by the
        /// completion date, 0 by the enrolment date, both up to the filter's end date.
        /// </summary>
        public IEnumerable<RelatorioCursoOnlineSimplificado> ObterDadosViaProcedure(FiltrosRelatorioCursoOnlineSimplificadoDTO filtros, int tipoData)
        {
            // A fresh connection is built per call from the read-only connection string and is
            // closed when the using block ends.
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Only the filter's DataFim is sent, together with the date type. ToList hands
                // back a materialized list, so nothing is read through the connection after it is
                // disposed.
                return conexao.Query<RelatorioCursoOnlineSimplificado>("RelatorioCursoOnlineSimplificado",
                    new { DataFim = filtros.DataFim, TipoData = tipoData }, commandType: CommandType.StoredProcedure).ToList();
            }
        }
    }
}
