/*
 * Pairs a unit of work with RepositorioHistoricoSenha; both are injected and stored as readonly
 * fields, with no validation or other work in the constructor.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoHistoricoSenha
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioHistoricoSenha _repositorioHistoricoSenha;

        public ServicoHistoricoSenha(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioHistoricoSenha repositorioHistoricoSenha)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioHistoricoSenha = repositorioHistoricoSenha;
        }
    }
}
