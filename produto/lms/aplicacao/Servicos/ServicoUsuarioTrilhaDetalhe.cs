/*
 * Pairs a concrete RepositorioUsuarioTrilhaDetalhe with an IServicoConfiguracoesTrilhaMandatoria
 * from the core configuration namespace. Both are received through the constructor and kept in
 * readonly fields, and no unit of work is held.
 */
using br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoUsuarioTrilhaDetalhe
    {
        private readonly RepositorioUsuarioTrilhaDetalhe _repositorioUsuarioTrilhaDetalhe;
        private readonly IServicoConfiguracoesTrilhaMandatoria _servicoConfiguracoesTrilhaMandatoria;

        /// <summary>
        /// Nothing here rejects a null argument; both values are stored as passed.
        /// </summary>
        public ServicoUsuarioTrilhaDetalhe(
            RepositorioUsuarioTrilhaDetalhe repositorioUsuarioTrilhaDetalhe,
            IServicoConfiguracoesTrilhaMandatoria servicoConfiguracoesTrilhaMandatoria)
        {
            _repositorioUsuarioTrilhaDetalhe = repositorioUsuarioTrilhaDetalhe;
            _servicoConfiguracoesTrilhaMandatoria = servicoConfiguracoesTrilhaMandatoria;
        }
    }
}
