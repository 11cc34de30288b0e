/*
 * Applies a signed coin amount to a user's account, recording the movement and the running
 * balance. Balance and account reads and the three saves all go through
 * RepositorioUsuarioContaMovimentacao, and one Salvar on the unit of work at the end closes the
 * operation.
 */
using System;
using br.ixvanor.produto.core.dominio.Core.Entidades.Moedas;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoMoedaMovimentacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioUsuarioContaMovimentacao _repositorioUsuarioContaMovimentacao;

        public ServicoMoedaMovimentacao(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioUsuarioContaMovimentacao repositorioUsuarioContaMovimentacao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuarioContaMovimentacao = repositorioUsuarioContaMovimentacao;
        }

        /// <summary>
        /// Credits (valor above zero) or debits (below zero) the user's coin account, opening it on
        /// the first movement, and updates the user's balance; a debit beyond the balance is refused.
        /// Returns the new balance.
        /// </summary>
        public decimal RegistrarMovimentacao(int idUsuario, decimal valor, string descricao)
        {
            // Taken once so that a new account, the movement and the balance all share the same
            // local timestamp.
            var agora = DateTime.Now;
            var saldo = _repositorioUsuarioContaMovimentacao.ObterSaldoDoUsuario(idUsuario) ?? new UsuarioSaldo { IdUsuario = idUsuario };
            // Checked before anything is saved, so a refused debit writes nothing; with a balance
            // of 10, -10 passes and leaves 0, while -15 throws.
            if (saldo.Saldo + valor < 0)
                throw new InvalidOperationException($"Saldo insuficiente ({saldo.Saldo})");

            var conta = _repositorioUsuarioContaMovimentacao.ObterContaDoUsuario(idUsuario);
            if (conta == null)
            {
                conta = new UsuarioConta { IdUsuario = idUsuario, DataCriacao = agora };
                _repositorioUsuarioContaMovimentacao.Salvar(conta);
            }

            // conta.Id links the movement to the account found or just saved above.
            _repositorioUsuarioContaMovimentacao.Salvar(new UsuarioContaMovimentacao { IdUsuarioConta = conta.Id, Valor = valor, Descricao = descricao, Data = agora });
            saldo.Saldo += valor;
            saldo.DataAtualizacao = agora;
            _repositorioUsuarioContaMovimentacao.Salvar(saldo);
            _unidadeDeTrabalho.Salvar();
            return saldo.Saldo;
        }
    }
}
