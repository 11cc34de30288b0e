using System.Collections.Generic;

namespace br.ixvanor.produto.survey.dominio.Repositorios
{
    /// <summary>
    /// The survey answers.
    /// </summary>
    public interface IRepositorioAvaliacaoPesquisaResposta
    {
        /// <summary>
        /// The grades given in the surveys of the in-person classes, by class id.
        /// </summary>
        IDictionary<int, List<decimal>> ObterNotasPorTurma(IEnumerable<int> idsTurmas);
    }
}
