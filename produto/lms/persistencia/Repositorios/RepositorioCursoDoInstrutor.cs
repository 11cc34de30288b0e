/*
 * Keeps the IUnidadeDeTrabalho and the RepositorioDeCursoBase it is constructed with in read-only
 * fields, stored as given; it declares no other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoDoInstrutor
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioDeCursoBase _repositorioDeCursoBase;

        public RepositorioCursoDoInstrutor(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioDeCursoBase repositorioDeCursoBase)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioDeCursoBase = repositorioDeCursoBase;
        }
    }
}
