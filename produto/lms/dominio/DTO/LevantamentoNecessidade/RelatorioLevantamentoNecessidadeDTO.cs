/*
 * Flattens survey, plan, course and employee data into one settable row. The plan and course links
 * are nullable ints, so a row can exist with neither.
 */
using System;

namespace br.ixvanor.produto.lms.dominio.DTO.LevantamentoNecessidade
{
    /// <summary>
    /// A row of the training-needs survey report: a survey, its plan and course, and an employee.
    /// </summary>
    public class RelatorioLevantamentoNecessidadeDTO
    {
        public int IdLevantamentoNecessidade { get; set; }
        public string Titulo { get; set; }
        /// <summary>
        /// Aprovada defaults to false when unset, so an unapproved survey and an unset flag read
        /// the same.
        /// </summary>
        public bool Aprovada { get; set; }
        public string justificativa { get; set; }
        /// <summary>
        /// VinculadoAlgumPlano is a separate flag; nothing here keeps it in step with idPAT having
        /// a value.
        /// </summary>
        public bool VinculadoAlgumPlano { get; set; }
        public int? idPAT { get; set; }
        public string TituloPAT { get; set; }
        public int? IdCurso { get; set; }
        public string TipoCurso { get; set; }
        public string TituloCurso { get; set; }
        public string Documento { get; set; }
        public string Matricula { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Situacao { get; set; }
        public string Empresa { get; set; }
        public string CentroCusto { get; set; }
        public string Diretoria { get; set; }
        public string Unidade { get; set; }
        public string Pais { get; set; }
        public string Estado { get; set; }
        public string Cidade { get; set; }
        public string Cargo { get; set; }
        public string Nivel { get; set; }
        public string Sexo { get; set; }
        public DateTime? Admissao { get; set; }
        public string OrgaoResponsavel { get; set; }
    }
}
