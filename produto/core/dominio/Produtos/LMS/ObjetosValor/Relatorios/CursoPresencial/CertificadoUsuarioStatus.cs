namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial
{
    /// <summary>
    /// The state of a learner's course certificate.
    /// </summary>
    public enum CertificadoUsuarioStatus
    {
        SemCertificado,
        Emitido,
        Valido,
        Renovacao,
        Expirado
    }
}
