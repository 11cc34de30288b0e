/*
 * Holds one row as raw columns plus read-only properties computed on every get. These produce a
 * formatted registration date, enum names for the document type and profile, and the department
 * levels split into an array.
 */
using System;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoExtraCurricular;

namespace br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoExtraCurricular
{
    /// <summary>
    /// One extracurricular course of a user with the user's data, as the technical training report
    /// lists it; the profile, document type and department levels come as stored and are turned
    /// into text here.
    /// </summary>
    public class RelatorioCursoExtraCurricular : IRelatorioCursoExtraCurricular
    {
        public int? IdUsuario { get; set; }
        public string Tipo { get; set; }
        public string Titulo { get; set; }
        public string Fornecedor { get; set; }
        public string categoria { get; set; }
        public string Segmentacao { get; set; }
        public decimal CargaHoraria { get; set; }
        public string Instrutor { get; set; }
        public string CadastradoPor { get; set; }
        public DateTime? DataCadastro { get; set; }
        /// <summary>
        /// Formats with dd/MM/yyyy and no explicit culture, so the slash becomes the current
        /// culture's date separator; a null DataCadastro gives null.
        /// </summary>
        public string CadastradoEm => DataCadastro?.ToString("dd/MM/yyyy");
        public string TipoCursoExtracurricular { get; set; }
        public string SiglaMoedaOficial { get; set; }
        public decimal? CustoCursoExtra { get; set; }
        public string Nivel { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? RealizadoEm { get; set; }
        public DateTime? DataReteste { get; set; }
        public decimal? Nota { get; set; }
        public int? TipoDocumento { get; set; }
        /// <summary>
        /// Casts to TipoDeDocumento and takes the enum name; a value with no named member prints as
        /// its digits, so 99 gives "99", and null gives null.
        /// </summary>
        public string DocumentoTipo => TipoDocumento.HasValue ? ((TipoDeDocumento)TipoDocumento.Value).ToString() : null;
        public string Documento { get; set; }
        public string NomeCompleto { get; set; }
        public string NomeCivil { get; set; }
        public int? PerfilUsuario { get; set; }
        /// <summary>
        /// Same pattern with the Perfil enum; the cast names the type even though this property
        /// shares its name.
        /// </summary>
        public string Perfil => PerfilUsuario.HasValue ? ((Perfil)PerfilUsuario.Value).ToString() : null;
        public string Matricula { get; set; }
        public string Empresa { get; set; }
        public string CentroCusto { get; set; }
        public string DepartamentoNiveisConcatenados { get; set; }
        /// <summary>
        /// Splits on the pipe and keeps empty entries, so "A||B" gives three items with the middle
        /// one empty; null or empty gives an empty array. A new array is built on every read.
        /// </summary>
        public string[] DepartamentoNiveis => string.IsNullOrEmpty(DepartamentoNiveisConcatenados) ? new string[0] : DepartamentoNiveisConcatenados.Split('|');
        public string Cargo { get; set; }
        public string NiveDeCargo { get; set; }
        public string Unidade { get; set; }
        public string Pais { get; set; }
        public string Status { get; set; }
        public int? Estrelas { get; set; }
        public string Comentario { get; set; }
    }
}
