/*
 * Keeps the IUnidadeDeTrabalho and IRepositorioUsuario it is constructed with in read-only fields;
 * it declares no other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCurso
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public RepositorioCurso(IUnidadeDeTrabalho unidadeDeTrabalho, IRepositorioUsuario repositorioUsuario)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuario = repositorioUsuario;
        }
    }
}
