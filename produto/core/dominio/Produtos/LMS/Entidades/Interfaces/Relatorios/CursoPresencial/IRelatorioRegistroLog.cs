namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// The log entry of a report request.
    /// </summary>
    public interface IRelatorioRegistroLog
    {
    }
}
