namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha
{
    /// <summary>
    /// One user's row of the consolidated mandatory learning path report.
    /// </summary>
    public interface IRelConsolidadoTrilhasMandatorias
    {
        int IdUsuario { get; }
        IRelConsolidadoTrilhasUsuario Usuario { get; }
        string StatusTrilha { get; }
        decimal Progresso { get; }
        int TotalConteudosTrilha { get; }
        int TotalConcluidosTrilha { get; }
        int TotalConteudosPendentesTrilha { get; }
    }
}
