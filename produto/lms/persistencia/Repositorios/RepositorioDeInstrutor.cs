/*
 * Keeps the IUnidadeDeTrabalho and the RepositorioProfessor it is constructed with in read-only
 * fields, as given; it declares no other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioDeInstrutor
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioProfessor _repositorioProfessor;

        public RepositorioDeInstrutor(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioProfessor repositorioProfessor)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioProfessor = repositorioProfessor;
        }
    }
}
