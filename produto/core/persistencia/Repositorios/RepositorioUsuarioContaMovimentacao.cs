/*
 * Reads a user's account and balance entities, and saves accounts, movements and balances through
 * the unit of work's NHibernate session.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Moedas;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuarioContaMovimentacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioUsuarioContaMovimentacao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public UsuarioConta ObterContaDoUsuario(int idUsuario)
        {
            // Returns null when the user has no account. If several accounts match, which one
            // comes first is not fixed, because no order is given.
            return _unidadeDeTrabalho.Sessao.Query<UsuarioConta>().FirstOrDefault(x => x.IdUsuario == idUsuario);
        }

        public UsuarioSaldo ObterSaldoDoUsuario(int idUsuario)
        {
            return _unidadeDeTrabalho.Sessao.Query<UsuarioSaldo>().FirstOrDefault(x => x.IdUsuario == idUsuario);
        }

        public void Salvar(UsuarioConta conta)
        {
            // SaveOrUpdate inserts a new entity or updates a persisted one, deciding by its
            // identifier. The overloads below do the same for movements and balances, and none of
            // them flushes.
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(conta);
        }

        public void Salvar(UsuarioContaMovimentacao movimentacao)
        {
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(movimentacao);
        }

        public void Salvar(UsuarioSaldo saldo)
        {
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(saldo);
        }
    }
}
