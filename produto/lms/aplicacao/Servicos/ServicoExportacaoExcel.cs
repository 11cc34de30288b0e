/*
 * Keeps the language service and the user and student repositories in readonly fields set by the
 * constructor. ServicoCursoPresencial receives an instance and holds the same two repository types
 * itself.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoExportacaoExcel
    {
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioAluno _repositorioAluno;

        public ServicoExportacaoExcel(IServicoIdioma servicoIdioma, IRepositorioUsuario repositorioUsuario, RepositorioAluno repositorioAluno)
        {
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;
            _repositorioAluno = repositorioAluno;
        }
    }
}
