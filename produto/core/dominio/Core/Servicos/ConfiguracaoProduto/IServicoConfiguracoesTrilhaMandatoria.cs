using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.ConfiguracoesProduto;

namespace br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto
{
    public interface IServicoConfiguracoesTrilhaMandatoria
    {
        IConfiguracoesTrilhaMandatoria ObterConfiguracaoAtiva();

        /// <summary>
        /// The text of the tag as written in a title.
        /// </summary>
        string ObterModeloTag(eListaTagsSuportadas tag);
    }
}
