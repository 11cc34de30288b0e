/*
 * Contract returning a logo Image for a theme name and an eTipoProjetoLogoCliente.
 */
using System.Drawing;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Interfaces
{
    public interface IServicoGerenciadorLogoCliente
    {
        Image ObtenhaLogoDoCliente(string nomeTema, eTipoProjetoLogoCliente tipoProjeto);
    }
}
