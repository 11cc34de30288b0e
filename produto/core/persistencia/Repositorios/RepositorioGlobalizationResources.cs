using System;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioGlobalizationResources : IRepositorioGlobalizationResources
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioGlobalizationResources(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public GlobalizationResources ObterPorNameECulture(string name, string culture)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }
    }
}
