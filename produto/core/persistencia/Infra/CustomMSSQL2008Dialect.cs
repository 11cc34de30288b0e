using NHibernate.Dialect;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// The SQL Server 2008 dialect the product's mappings are written for.
    /// </summary>
    public class CustomMSSQL2008Dialect : MsSql2008Dialect
    {
    }
}
