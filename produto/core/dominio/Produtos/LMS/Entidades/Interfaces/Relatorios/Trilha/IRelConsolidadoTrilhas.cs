/*
 * Supplies one user's row of the consolidated learning path report. It holds the user, the
 * progress entries, whether the user is still linked to the current path, the enrolment date, the
 * status, the content totals and the final assessment grade.
 */
using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha
{
    /// <summary>
    /// One user's row of the consolidated learning path report.
    /// </summary>
    public interface IRelConsolidadoTrilhas
    {
        int IdUsuario { get; }
        IRelConsolidadoTrilhasUsuario Usuario { get; }
        IEnumerable<IRelConsolidadoTrilhasProgresso> Progresso { get; }
        bool VinculoTrilhaAtual { get; }
        DateTime Inscricao { get; }
        string StatusTrilha { get; }
        int TotalConteudosTrilha { get; }
        int TotalConcluidosTrilha { get; }
        int TotalConteudosPendentesTrilha { get; }
        decimal NotaAvaliacaoFinal { get; }
    }
}
