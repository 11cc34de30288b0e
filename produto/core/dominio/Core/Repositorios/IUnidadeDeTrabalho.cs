/*
 * A disposable unit of work exposing NHibernate's regular and stateless sessions, with save, flush
 * and rollback.
 */
using System;
using NHibernate;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IUnidadeDeTrabalho : IDisposable
    {
        ISession Sessao { get; }
        IStatelessSession SessaoSemEstado { get; }
        void Salvar();
        void Flush();
        void Rollback();
    }
}
