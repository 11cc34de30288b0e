namespace br.ixvanor.produto.core.aplicacao.Servicos.Interfaces
{
    /// <summary>
    /// The project (product area) whose logo of the client is asked for.
    /// </summary>
    public enum eTipoProjetoLogoCliente
    {
        Logo,
        Logo2,
        Site,
        LMS,
        Lms = LMS,
        ElearningLMS,
        CURSO_ONLINE,
        Ead,
        Brasil,
        FluxoDeAprovacao,
        GeradorDeRelatorio,
        GestaoTreinamento,
        Premiacao_OnLine,
        PublicoAlvo,
        Relatorio
    }
}
