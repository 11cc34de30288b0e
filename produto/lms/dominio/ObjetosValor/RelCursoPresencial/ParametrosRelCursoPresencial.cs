namespace br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial
{
    /// <summary>
    /// The parameters of the in-person course queries (approval flow and cancellation), built from the report filters.
    /// </summary>
    public class ParametrosRelCursoPresencial
    {
        public int IdUsuarioLogado { get; set; }
        public int Idioma { get; set; }
        public bool SomenteUltimaRodada { get; set; }
        public bool IncluirInscricoesCanceladas { get; set; }
        public bool EhPainelDoTutor { get; set; }
        public ParametrosDeCurso ParametrosDeCurso { get; set; }
        public ParametrosDeUsuario ParametrosDeUsuario { get; set; }
    }
}
