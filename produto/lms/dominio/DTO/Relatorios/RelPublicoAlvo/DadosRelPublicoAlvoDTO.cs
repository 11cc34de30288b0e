namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelPublicoAlvo
{
    /// <summary>
    /// One target audience of the target audience report, with its rules.
    /// </summary>
    public class DadosRelPublicoAlvoDTO
    {
        public int Identificador { get; set; }
        public string Nome { get; set; }
        public string RegrasObrigatorias { get; set; }
        public string RegrasCombinatorias { get; set; }
        public string Status { get; set; }
        public bool AtendeTodosFiltros { get; set; }
    }
}
