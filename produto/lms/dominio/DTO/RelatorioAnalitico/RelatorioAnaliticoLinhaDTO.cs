using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;

namespace br.ixvanor.produto.lms.dominio.DTO.RelatorioAnalitico
{
    /// <summary>
    /// A row of the analytic report: one enrolment made through a training plan's item.
    /// </summary>
    public class RelatorioAnaliticoLinhaDTO
    {
        public int IdPAT { get; set; }
        public string TituloPAT { get; set; }
        public int IdPATLNT { get; set; }
        public string TituloPATLNT { get; set; }
        public int IdCurso { get; set; }
        public string TituloCurso { get; set; }
        public string TipoCurso { get; set; }
        public string Matricula { get; set; }
        public string Nome { get; set; }
        public string Login { get; set; }
        public string Email { get; set; }
        public CursoUsuarioStatus Status { get; set; }
    }
}
