namespace br.ixvanor.produto.lms.dominio.DTO.PAT
{
    /// <summary>
    /// A row of the planned-versus-completed report: a plan item's course and its enrolment totals.
    /// </summary>
    public class RelatorioPrevistoRealizadoDTO
    {
        public int IdPATLNT { get; set; }
        public string TituloPATLNT { get; set; }
        public string Categoria { get; set; }
        public string TipoInstrucao { get; set; }
        public bool TreinamentoLegal { get; set; }
        public int IdCurso { get; set; }
        public string TipoCurso { get; set; }
        public string TituloCurso { get; set; }
        public int TotalInscritos { get; set; }
        public int TotalPendentes { get; set; }
        public int TotalComcluidos { get; set; }
        public int TotalReprovados { get; set; }
    }
}
