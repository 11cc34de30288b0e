using System;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuarioAtributoAdicional : IRepositorioUsuarioAtributoAdicional
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioUsuarioAtributoAdicional(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IQueryable<UsuarioAtributoAdicional> ObterTodosLazy()
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }
    }
}
