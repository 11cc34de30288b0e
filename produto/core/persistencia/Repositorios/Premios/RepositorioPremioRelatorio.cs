using System;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Premios
{
    public class RepositorioPremioRelatorio : IRepositorioPremioRelatorio
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPremioRelatorio(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IQueryable<PremioRelatorio> ObterTodosLazy()
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }
    }
}
