namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// One attempt at a post-test.
    /// </summary>
    public interface IRelatorioCursoPresencialAvaliacaoLog
    {
        bool? AcertouAvaliacao { get; }
        decimal Nota { get; }
    }
}
