/*
 * Wraps a RepositorioTag received in the constructor; it is kept in a read-only field and read by
 * no member.
 */
using br.ixvanor.produto.cms.persistencia.Repositorios;

namespace br.ixvanor.produto.cms.aplicacao.Servicos
{
    public class ServicoTag
    {
        private readonly RepositorioTag _repositorioTag;

        public ServicoTag(RepositorioTag repositorioTag)
        {
            _repositorioTag = repositorioTag;
        }
    }
}
