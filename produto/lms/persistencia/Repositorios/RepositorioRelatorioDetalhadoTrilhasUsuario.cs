using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioDetalhadoTrilhasUsuario
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;

        public RepositorioRelatorioDetalhadoTrilhasUsuario(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
        }
    }
}
