/*
 * Holds the unit of work given at construction, set once because the field is readonly.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRegistroComunicadoTrilha
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        /// <summary>
        /// Stores the argument as given, null included.
        /// </summary>
        public RepositorioRegistroComunicadoTrilha(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
