namespace br.ixvanor.produto.lms.dominio.DTO.Importacao
{
    /// <summary>
    /// An import's parameters. Each Template* holds the bytes of the uploaded spreadsheet,
    /// base64-encoded in the task's JSON.
    /// </summary>
    public class FiltrosImportacaoDTO
    {
        public byte[] TemplateCurso { get; set; }
        public byte[] TemplateParticipacao { get; set; }
        public bool NovaRodada { get; set; }
        public byte[] TemplateConteudo { get; set; }
        public byte[] TemplateParticipacaoConteudo { get; set; }
        public byte[] TemplateMoedas { get; set; }
        public byte[] TemplateAgendaCursoPresencial { get; set; }
        public int IdAgenda { get; set; }
        public bool EhHistorico { get; set; }
        public byte[] TemplateCursoPresencial { get; set; }
        public byte[] TemplatePerfilOrcamento { get; set; }
        public int IdPlanoOrcamento { get; set; }
        public byte[] TemplatePresencaCursoPresencial { get; set; }
    }
}
