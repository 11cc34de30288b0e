/*
 * Describes, read-only, one row of the extracurricular training report: the training itself, its
 * cost, dates and grade, the learner's identity and organisation, and an optional star rating with
 * a comment.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoExtraCurricular
{
    /// <summary>
    /// One extracurricular (technical) training of a user, as the technical training report lists it.
    /// </summary>
    public interface IRelatorioCursoExtraCurricular
    {
        /// <summary>
        /// The user id is nullable, so a row may carry no user.
        /// </summary>
        int? IdUsuario { get; }
        string Tipo { get; }
        string Titulo { get; }
        string Fornecedor { get; }
        string categoria { get; }
        string Segmentacao { get; }
        decimal CargaHoraria { get; }
        string Instrutor { get; }
        string CadastradoPor { get; }
        /// <summary>
        /// The registration moment comes as text, unlike the nullable date fields further down.
        /// </summary>
        string CadastradoEm { get; }
        string TipoCursoExtracurricular { get; }
        string SiglaMoedaOficial { get; }
        decimal? CustoCursoExtra { get; }
        string Nivel { get; }
        DateTime? DataInicio { get; }
        DateTime? RealizadoEm { get; }
        DateTime? DataReteste { get; }
        decimal? Nota { get; }
        string DocumentoTipo { get; }
        string Documento { get; }
        string NomeCompleto { get; }
        string NomeCivil { get; }
        string Perfil { get; }
        string Matricula { get; }
        string Empresa { get; }
        string CentroCusto { get; }
        /// <summary>
        /// The department levels arrive as a string array rather than as one joined text.
        /// </summary>
        string[] DepartamentoNiveis { get; }
        string Cargo { get; }
        string NiveDeCargo { get; }
        string Unidade { get; }
        string Pais { get; }
        string Status { get; }
        int? Estrelas { get; }
        string Comentario { get; }
    }
}
