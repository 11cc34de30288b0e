using System;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha
{
    /// <summary>
    /// A user's progress and assessment in one sub-path; no sub-path means the path's individual
    /// contents.
    /// </summary>
    public interface IRelConsolidadoTrilhasProgresso
    {
        int? IdSubTrilha { get; }
        decimal ProgressoSubTrilha { get; }
        decimal NotaSubTrilha { get; }
        DateTime DataAvaliacaoSubTrilha { get; }
    }
}
