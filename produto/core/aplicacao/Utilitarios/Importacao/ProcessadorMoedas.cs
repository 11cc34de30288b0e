using System;
using br.ixvanor.produto.core.aplicacao.Servicos;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Credits or debits coins on users' accounts. Columns: Login ou matrícula*, Quantidade*
    /// (above zero a credit, below zero a debit, which the balance must cover), Descrição.
    /// </summary>
    public class ProcessadorMoedas
    {
        public byte[] Processar(byte[] templateMoedas, int idTarefa)
        {
            var servicoMoedaMovimentacao = ServiceLocator.Current.GetInstance<ServicoMoedaMovimentacao>();

            return PlanilhaDeImportacao.Processar(templateMoedas, "Importação de moedas", idTarefa, 1, (folha, linha) =>
            {
                var usuario = PlanilhaDeImportacao.Usuario(folha, linha, 1);
                var quantidade = PlanilhaDeImportacao.Numero(folha, linha, 2, "Quantidade") ?? 0;
                if (quantidade == 0)
                    throw new ArgumentException("Quantidade: campo obrigatório, diferente de zero");
                var descricao = PlanilhaDeImportacao.Texto(folha, linha, 3);

                var saldo = servicoMoedaMovimentacao.RegistrarMovimentacao(usuario.Id, quantidade, descricao.Length > 0 ? descricao : "Importação de moedas");
                return $"{(quantidade > 0 ? "crédito" : "débito")} de {PlanilhaDeImportacao.Numero(Math.Abs(quantidade))}, saldo {PlanilhaDeImportacao.Numero(saldo)}";
            });
        }
    }
}
