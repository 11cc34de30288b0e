/*
 * Contract for building the complete portfolio profile of one user in one language.
 */
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;

namespace br.ixvanor.produto.portifolio.dominio.Servicos
{
    public interface IServicoRelatorioPortfolio
    {
        PerfilDTO ObtenhaDados(int idUsuario, int idIdioma);
    }
}
