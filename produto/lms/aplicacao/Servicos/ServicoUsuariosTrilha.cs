/*
 * Keeps an IUnidadeDeTrabalho and a concrete RepositorioUsuariosTrilha, received in that order
 * through the constructor, in readonly fields; ServicoTrilhaIndividual takes an instance of this
 * service.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoUsuariosTrilha
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioUsuariosTrilha _repositorioUsuariosTrilha;

        /// <summary>
        /// Arguments are not null-checked.
        /// </summary>
        public ServicoUsuariosTrilha(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioUsuariosTrilha repositorioUsuariosTrilha)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuariosTrilha = repositorioUsuariosTrilha;
        }
    }
}
