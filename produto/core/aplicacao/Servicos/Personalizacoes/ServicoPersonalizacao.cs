/*
 * Pairs a unit of work with RepositorioPersonalizacao; the constructor stores both references
 * unchanged and does no validation, so building it touches no storage.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios.Personalizacoes;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Personalizacoes
{
    public class ServicoPersonalizacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioPersonalizacao _repositorioPersonalizacao;

        public ServicoPersonalizacao(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioPersonalizacao repositorioPersonalizacao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioPersonalizacao = repositorioPersonalizacao;
        }
    }
}
