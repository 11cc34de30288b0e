using System;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoOnline : IRepositorioCursoOnline
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioCurso _repositorioCurso;

        public RepositorioCursoOnline(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioCurso repositorioCurso)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCurso = repositorioCurso;
        }

        public IQueryable<CursoOnline> ObterTodosLazy()
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }
    }
}
