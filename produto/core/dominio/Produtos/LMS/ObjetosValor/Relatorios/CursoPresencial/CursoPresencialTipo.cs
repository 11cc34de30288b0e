namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial
{
    /// <summary>
    /// The kind of an in-person course record: in person, by video, both, or a schedule.
    /// </summary>
    public enum CursoPresencialTipo
    {
        Presencial,
        Video,
        Hibrido,
        Agenda
    }
}
