/*
 * Creates or updates the named budget profiles of one plan from a spreadsheet, one profile per
 * row, through RepositorioPerfilOrcamento.Salvar.
 */
using System;
using br.ixvanor.produto.core.persistencia.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Creates or updates the budget profiles (by name) of a budget plan. Columns: Perfil*, Valor*.
    /// </summary>
    public class ProcessadorPerfilOrcamento
    {
        public byte[] Processar(byte[] templatePerfilOrcamento, int idTarefa, int idPlanoOrcamento)
        {
            var repositorioPerfilOrcamento = ServiceLocator.Current.GetInstance<RepositorioPerfilOrcamento>();
            // The plan is checked once, before any row. If it is missing, every row fails with the
            // same message, but the call itself does not fail.
            var planoExiste = repositorioPerfilOrcamento.PlanoExiste(idPlanoOrcamento);

            return PlanilhaDeImportacao.Processar(templatePerfilOrcamento, $"Importação de perfis do plano de orçamento {idPlanoOrcamento}", idTarefa, 1, (folha, linha) =>
            {
                if (!planoExiste)
                    throw new ArgumentException($"Plano de orçamento não encontrado: {idPlanoOrcamento}");
                var perfil = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 1, "Perfil");
                var valor = PlanilhaDeImportacao.Numero(folha, linha, 2, "Valor");
                // Zero is accepted; an empty or negative Valor fails the row.
                if (valor == null || valor < 0)
                    throw new ArgumentException("Valor: campo obrigatório, maior ou igual a zero");

                // Salvar reports whether it created the profile (true) or updated an existing one,
                // and that choice selects the result text.
                var criado = repositorioPerfilOrcamento.Salvar(idPlanoOrcamento, perfil, valor.Value);
                return $"perfil {(criado ? "criado" : "atualizado")}, valor {PlanilhaDeImportacao.Numero(valor.Value)}";
            });
        }
    }
}
