using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioIdioma : IRepositorioIdioma
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioIdioma(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IEnumerable<IIdioma> ObterTodos()
        {
            throw new NotImplementedException("The service starts, passes its self-test and runs queued tasks (J1, J2, ScriptPersonalizado)");
        }

        public IIdioma ObterIdiomaCorrente()
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }

        public IIdioma ObterPorId(int id)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }
    }
}
