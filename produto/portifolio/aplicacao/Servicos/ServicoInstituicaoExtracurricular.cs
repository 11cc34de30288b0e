/*
 * Keeps the injected RepositorioInstituicaoExtracurricular in a readonly field;
 * ServicoCursoExtracurricular takes an instance of this service through its constructor.
 */
using br.ixvanor.produto.portifolio.persistencia.Repositorios;

namespace br.ixvanor.produto.portifolio.aplicacao.Servicos
{
    public class ServicoInstituicaoExtracurricular
    {
        private readonly RepositorioInstituicaoExtracurricular _repositorioInstituicaoExtracurricular;

        public ServicoInstituicaoExtracurricular(RepositorioInstituicaoExtracurricular repositorioInstituicaoExtracurricular)
        {
            _repositorioInstituicaoExtracurricular = repositorioInstituicaoExtracurricular;
        }
    }
}
