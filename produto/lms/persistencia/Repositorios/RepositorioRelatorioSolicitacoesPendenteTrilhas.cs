using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioSolicitacoesPendenteTrilhas
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public RepositorioRelatorioSolicitacoesPendenteTrilhas(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IServicoIdioma servicoIdioma,
            IRepositorioUsuario repositorioUsuario)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;
        }
    }
}
