/*
 * Keeps the RepositorioInstituicao it is constructed with in a readonly field and declares nothing
 * else.
 */
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoInstituicao
    {
        private readonly RepositorioInstituicao _repositorioInstituicao;

        public ServicoInstituicao(RepositorioInstituicao repositorioInstituicao)
        {
            _repositorioInstituicao = repositorioInstituicao;
        }
    }
}
