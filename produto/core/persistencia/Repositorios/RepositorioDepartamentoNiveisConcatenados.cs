using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioDepartamentoNiveisConcatenados : IRepositorioDepartamentoNiveisConcatenados
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioDepartamentoNiveisConcatenados(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public void AtualizarDepartamentosNiveisConcatenados()
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }

        public IEnumerable<DepartamentoNiveisConcatenados> ObterTodosOnde(Expression<Func<DepartamentoNiveisConcatenados, bool>> condicao)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }
    }
}
