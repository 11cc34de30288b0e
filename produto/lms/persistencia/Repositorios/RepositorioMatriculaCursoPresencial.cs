/*
 * Implements IRepositorioMatriculaCursoPresencial, which declares no members, so a constructor
 * that stores the given unit of work in a read-only field is all the class needs.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioMatriculaCursoPresencial : IRepositorioMatriculaCursoPresencial
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioMatriculaCursoPresencial(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
