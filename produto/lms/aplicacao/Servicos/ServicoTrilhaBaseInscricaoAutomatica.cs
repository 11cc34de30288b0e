/*
 * Keeps a RepositorioTrilhaBaseInscricaoAutomatica and an IUnidadeDeTrabalho, both received
 * through the constructor, in readonly fields that stay fixed for the instance's lifetime.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoTrilhaBaseInscricaoAutomatica
    {
        private readonly RepositorioTrilhaBaseInscricaoAutomatica _repositorioTrilhaBaseInscricaoAutomatica;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        /// <summary>
        /// Neither argument is checked for null; each is stored exactly as passed.
        /// </summary>
        public ServicoTrilhaBaseInscricaoAutomatica(
            RepositorioTrilhaBaseInscricaoAutomatica repositorioTrilhaBaseInscricaoAutomatica,
            IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioTrilhaBaseInscricaoAutomatica = repositorioTrilhaBaseInscricaoAutomatica;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
