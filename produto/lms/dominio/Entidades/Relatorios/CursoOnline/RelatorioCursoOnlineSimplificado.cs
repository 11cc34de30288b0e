/*
 * Flat record that IRepositorioRelatorioCursoOnlineSimplificado.ObterDadosViaProcedure returns,
 * carrying names and text rather than ids. Its members are virtual, like the other report rows.
 */
using System;

namespace br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline
{
    /// <summary>
    /// One participation of a user in an online course class, as the simplified report lists it.
    /// </summary>
    public class RelatorioCursoOnlineSimplificado
    {
        public virtual string Nome { get; set; }
        public virtual string Email { get; set; }
        public virtual string Documento { get; set; }
        public virtual string Matricula { get; set; }
        public virtual string Empresa { get; set; }
        public virtual string CentroCusto { get; set; }
        public virtual string Departamento { get; set; }
        public virtual string Cargo { get; set; }
        public virtual string Unidade { get; set; }
        public virtual string OrgaoResponsavel { get; set; }
        public virtual string Curso { get; set; }
        public virtual string Turma { get; set; }
        /// <summary>
        /// Nullable, as are Nota and the three dates, so a row with no round, grade or dates is
        /// valid.
        /// </summary>
        public virtual int? Rodada { get; set; }
        public virtual string Status { get; set; }
        /// <summary>
        /// Kept as a decimal here, while the users report keeps its grade as an int.
        /// </summary>
        public virtual decimal? Nota { get; set; }
        public virtual DateTime? DataInscricao { get; set; }
        public virtual DateTime? DataInicio { get; set; }
        public virtual DateTime? DataFim { get; set; }
        public virtual string Observacao { get; set; }
    }
}
