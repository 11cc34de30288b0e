/*
 * Models one learner's record in one online course as virtual, settable properties, with a
 * CursoUsuarioStatus value and nullable grade and dates.
 */
using System;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;

namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// One round of a learner in an online course: status, grade and dates.
    /// </summary>
    public class CursoOnlineUsuario
    {
        public virtual int Id { get; set; }
        public virtual int IdCursoOnline { get; set; }
        /// <summary>
        /// Nullable, so a record can exist with no online class.
        /// </summary>
        public virtual int? IdTurmaOnline { get; set; }
        public virtual int IdUsuario { get; set; }
        public virtual int IdIdioma { get; set; }
        /// <summary>
        /// The round is held both as a number and as text, and the two are set independently.
        /// </summary>
        public virtual int NumeroRodada { get; set; }
        public virtual string Rodada { get; set; }
        /// <summary>
        /// The registration date is non-nullable, unlike the enrolment, start and completion dates
        /// below.
        /// </summary>
        public virtual DateTime DataDoRegistro { get; set; }
        public virtual CursoUsuarioStatus Status { get; set; }
        public virtual int? Nota { get; set; }
        public virtual int Andamento { get; set; }
        public virtual DateTime? DataInscricao { get; set; }
        public virtual DateTime? DataDeInicio { get; set; }
        public virtual DateTime? DataDeConclusao { get; set; }
    }
}
