using System.Linq;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.DAO.RelFluxoDeAprovacao
{
    /// <summary>
    /// Reads the approval levels of the in-person courses that the parameters select.
    /// </summary>
    public class DAOCursoNivelAprovacao
    {
        /// <summary>
        /// The largest number of approval levels (of the cancellation flow when asked) among the selected requests.
        /// </summary>
        public int ObterMaiorNivelDeAprovacao(ParametrosRelCursoPresencial parametros, bool ehCancelamento)
        {
            return ConsultaRelFluxoDeAprovacaoPresencial.Obtenha(parametros, ehCancelamento)
                .Select(solicitacao => solicitacao.FluxoDeAprovacao.NiveisDeAprovacao)
                .DefaultIfEmpty(0)
                .Max();
        }
    }
}
