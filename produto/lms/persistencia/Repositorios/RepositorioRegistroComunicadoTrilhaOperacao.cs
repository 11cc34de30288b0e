/*
 * Wraps the unit of work it receives when built; the readonly field keeps that same one
 * throughout.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRegistroComunicadoTrilhaOperacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioRegistroComunicadoTrilhaOperacao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
