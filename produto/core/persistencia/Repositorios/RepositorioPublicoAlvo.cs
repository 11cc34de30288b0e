using System;
using System.Linq;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioPublicoAlvo : IRepositorioPublicoAlvo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPublicoAlvo(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IQueryable<PublicoAlvo> ObterTodosLazy()
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }

        public IQueryable<PublicoAlvo> ObterTodosOndeLazy(Expression<Func<PublicoAlvo, bool>> condicao)
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }
    }
}
