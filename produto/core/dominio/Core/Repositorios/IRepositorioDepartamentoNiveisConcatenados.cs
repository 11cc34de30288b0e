/*
 * Declares access to departments with their levels joined together: one call updates them all,
 * another reads those matching an expression.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.Entidades;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioDepartamentoNiveisConcatenados
    {
        void AtualizarDepartamentosNiveisConcatenados();
        IEnumerable<DepartamentoNiveisConcatenados> ObterTodosOnde(Expression<Func<DepartamentoNiveisConcatenados, bool>> condicao);
    }
}
