/*
 * Keeps an NHibernate session and a stateless session as one unit of work, each inside its own
 * transaction. The constructor opens the session with a read-uncommitted transaction. Sessao opens
 * a fresh session whenever the current one is closed or its transaction has ended, so access after
 * Salvar or Rollback starts new work. The stateless session is opened only on first access to
 * SessaoSemEstado. Salvar commits both, Rollback undoes active transactions, and Dispose rolls
 * back whatever is still uncommitted before closing both sessions.
 */
using System.Data;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Infra;
using NHibernate;

namespace br.ixvanor.produto.geradorderelatorios.Repositorios
{
    public class UnidadeDeTrabalhoConsole : IUnidadeDeTrabalho
    {
        private ISession          _sessao;
        private IStatelessSession _sessaoSemEstado;

        public ISession Sessao
        {
            get
            {
                // After Salvar commits, the transaction is no longer active, so this access calls
                // Inicializar. That disposes the old session, and entities loaded through it are
                // no longer tracked by the session returned here.
                if (!ASessaoEstaAberta || !ATransacaoEstaAtiva)
                    Inicializar();

                return _sessao;
            }
        }

        public IStatelessSession SessaoSemEstado
        {
            get
            {
                // Unlike Sessao, the stateless session is created once and is not reopened when
                // its transaction ends.
                if (_sessaoSemEstado == null)
                {
                    _sessaoSemEstado = SessionFactory.Instancia.ObterSessaoSemEstado();
                    _sessaoSemEstado.BeginTransaction();
                }

                return _sessaoSemEstado;
            }
        }

        public bool ASessaoEstaAberta => _sessao != null && _sessao.IsOpen;

        public bool ATransacaoEstaAtiva => _sessao != null && _sessao.Transaction != null && _sessao.Transaction.IsActive;

        public bool ASessaoSemEstadoEstaAberta => _sessaoSemEstado != null && _sessaoSemEstado.IsOpen;

        public bool ATransacaoDaSessaoSemEstadoEstaAtiva => _sessaoSemEstado != null && _sessaoSemEstado.Transaction != null && _sessaoSemEstado.Transaction.IsActive;

        public bool ATransacaoDaSessaoSemEstadoEstaAtivaNew => _sessaoSemEstado != null && _sessaoSemEstado.Transaction != null && _sessaoSemEstado.Transaction.IsActive;

        public bool ATransacaoDaSessaoSemEstadoEstaAberta => _sessaoSemEstado != null && _sessaoSemEstado.Transaction != null && _sessaoSemEstado.Transaction.IsActive;

        public UnidadeDeTrabalhoConsole()
        {
            Inicializar();
        }

        public void Inicializar()
        {
            // The session it replaces (committed, rolled back or closed) is released first.
            _sessao?.Dispose();
            _sessao           = SessionFactory.Instancia.ObterSessao();
            // With Commit flush mode, pending changes reach the database only on commit or an
            // explicit Flush.
            _sessao.FlushMode = FlushMode.Commit;
            // ReadUncommitted lets queries see rows that other transactions have not yet
            // committed.
            _sessao.BeginTransaction(IsolationLevel.ReadUncommitted);
        }

        public void InicializarSessaoSemEstado()
        {
            _sessaoSemEstado = SessionFactory.Instancia.ObterSessaoSemEstado();
            _sessaoSemEstado.BeginTransaction();
        }

        public void Salvar()
        {
            // The stateful transaction commits first, so if the stateless commit then throws, the
            // stateful changes are already stored.
            _sessao.Transaction.Commit();
            _sessaoSemEstado?.Transaction.Commit();
        }

        public void Flush()
        {
            _sessao.Flush();
        }

        public void Dispose()
        {
            // Anything not committed through Salvar is rolled back here, and each session is then
            // closed and disposed.
            if (_sessao != null)
            {
                if (_sessao.Transaction != null && _sessao.Transaction.IsActive)
                    _sessao.Transaction.Rollback();

                if (_sessao.IsOpen)
                    _sessao.Close();

                _sessao.Dispose();
            }

            if (_sessaoSemEstado != null)
            {
                if (_sessaoSemEstado.Transaction != null && _sessaoSemEstado.Transaction.IsActive)
                    _sessaoSemEstado.Transaction.Rollback();

                if (_sessaoSemEstado.IsOpen)
                    _sessaoSemEstado.Close();

                _sessaoSemEstado.Dispose();
            }
        }

        /// <summary>
        /// The sessions stay open after this. The next Sessao access sees the inactive transaction
        /// and starts a new session.
        /// </summary>
        public void Rollback()
        {
            if(_sessao.Transaction != null && _sessao.Transaction.IsActive)
                _sessao.Transaction.Rollback();

            if (_sessaoSemEstado != null && _sessaoSemEstado.Transaction != null && _sessaoSemEstado.Transaction.IsActive)
                _sessaoSemEstado.Transaction.Rollback();
        }
    }
}
