/*
 * Keeps six collaborators in readonly fields set once by the constructor, among them
 * ServicoDeCursoBase and ServicoInstituicao. Because ServicoDeCursoBase is a constructor argument,
 * it must exist before this service can be built. ServicoCursoPresencial takes both services, so
 * it needs both ready.
 */
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoDeFornecedor
    {
        private readonly RepositorioDeFornecedor _repositorioDeFornecedor;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoDeCursoBase _servicoDeCursoBase;
        /// <summary>
        /// The same type that ServicoDeCursoBase holds, so both services can read supplier courses.
        /// </summary>
        private readonly RepositorioDeCursosDoFornecedor _repositorioDeCursosDoFornecedor;
        private readonly RepositorioInstrutorFornecedor _repositorioInstrutorFornecedor;
        private readonly ServicoInstituicao _servicoInstituicao;

        public ServicoDeFornecedor(
            RepositorioDeFornecedor repositorioDeFornecedor,
            IServicoIdioma servicoIdioma,
            ServicoDeCursoBase servicoDeCursoBase,
            RepositorioDeCursosDoFornecedor repositorioDeCursosDoFornecedor,
            RepositorioInstrutorFornecedor repositorioInstrutorFornecedor,
            ServicoInstituicao servicoInstituicao)
        {
            _repositorioDeFornecedor = repositorioDeFornecedor;
            _servicoIdioma = servicoIdioma;
            _servicoDeCursoBase = servicoDeCursoBase;
            _repositorioDeCursosDoFornecedor = repositorioDeCursosDoFornecedor;
            _repositorioInstrutorFornecedor = repositorioInstrutorFornecedor;
            _servicoInstituicao = servicoInstituicao;
        }
    }
}
