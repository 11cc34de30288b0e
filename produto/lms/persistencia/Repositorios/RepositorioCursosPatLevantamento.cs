/*
 * Keeps the IUnidadeDeTrabalho and IRepositorioUsuario it is constructed with in read-only fields,
 * each stored as given; it declares no other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursosPatLevantamento
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public RepositorioCursosPatLevantamento(IUnidadeDeTrabalho unidadeDeTrabalho, IRepositorioUsuario repositorioUsuario)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuario = repositorioUsuario;
        }
    }
}
