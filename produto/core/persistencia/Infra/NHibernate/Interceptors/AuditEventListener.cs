using System.Threading;
using System.Threading.Tasks;
using global::NHibernate.Event;

namespace br.ixvanor.produto.core.persistencia.Infra.NHibernate.Interceptors
{
    /// <summary>
    /// Sees every insert and update before it is written; it vetoes none.
    /// </summary>
    public class AuditEventListener : IPreInsertEventListener, IPreUpdateEventListener
    {
        public bool OnPreInsert(PreInsertEvent @event) => false;

        public bool OnPreUpdate(PreUpdateEvent @event) => false;

        public Task<bool> OnPreInsertAsync(PreInsertEvent @event, CancellationToken cancellationToken) => Task.FromResult(false);

        public Task<bool> OnPreUpdateAsync(PreUpdateEvent @event, CancellationToken cancellationToken) => Task.FromResult(false);
    }
}
