/*
 * NHibernate interceptor that writes every SQL statement to System.Diagnostics.Trace just before
 * it is prepared.
 */
using System.Diagnostics;
using global::NHibernate;
using global::NHibernate.SqlCommand;

namespace br.ixvanor.produto.core.persistencia.Infra.NHibernate.Interceptors
{
    /// <summary>
    /// Traces each SQL statement NHibernate prepares.
    /// </summary>
    public class SqlInterceptor : EmptyInterceptor
    {
        public override SqlString OnPrepareStatement(SqlString sql)
        {
            Trace.WriteLine(sql.ToString());
            // The statement is handed on through the base implementation, so the SQL itself is not
            // changed.
            return base.OnPrepareStatement(sql);
        }
    }
}
