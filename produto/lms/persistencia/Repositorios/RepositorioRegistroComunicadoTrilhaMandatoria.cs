/*
 * Holds one unit of work per instance, passed to the constructor and fixed after it.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRegistroComunicadoTrilhaMandatoria
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        /// <summary>
        /// A null argument is stored as is.
        /// </summary>
        public RepositorioRegistroComunicadoTrilhaMandatoria(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
