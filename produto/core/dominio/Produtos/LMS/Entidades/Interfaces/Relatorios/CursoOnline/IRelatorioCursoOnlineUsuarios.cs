/*
 * Describes, read-only, one row of the online course users report. Each row joins a learner's
 * record in a course with the course's data, the learner's organisation and the learner's leader.
 * Identifiers come first, then statuses, scores and dates, then names and text columns ready for
 * output.
 */
using System;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline
{
    /// <summary>
    /// A row of the online course users report view: one record of a user in a course, language
    /// and round.
    /// </summary>
    public interface IRelatorioCursoOnlineUsuarios
    {
        int Id { get; }
        int IdCurso { get; }
        int IdUsuario { get; }
        int IdIdioma { get; }
        int IdEmpresa { get; }
        int? IdTurma { get; }
        int? IdDepartamento { get; }
        int? IdUnidade { get; }
        /// <summary>
        /// The round appears twice: once as a nullable number and once as text.
        /// </summary>
        int? NumeroRodada { get; }
        string Rodada { get; }
        DateTime DataDoRegistro { get; }

        /// <summary>
        /// The kind of record; 1 is a record kept whatever its start date.
        /// </summary>
        int TipoDoRegistro { get; }

        /// <summary>
        /// Status is always present, while StatusCurso is nullable; both use the learner course
        /// state enumeration.
        /// </summary>
        CursoUsuarioStatus Status { get; }
        CursoUsuarioStatus? StatusCurso { get; }
        CursoUsuarioPublico PublicoAlvo { get; }
        CertificadoUsuarioStatus StatusDoCertificado { get; }
        int? ValidadeDoCertificado { get; }
        DateTime? DataDeExpiracaoDoCertificado { get; }
        DateTime? DataLiberacaoRenovacaoCertificado { get; }
        /// <summary>
        /// Pre-assessments, post-assessments and surveys each carry their own status.
        /// </summary>
        PesquisasUsuarioStatus StatusDasAvaliacoesPre { get; }
        PesquisasUsuarioStatus StatusDasAvaliacoesPos { get; }
        PesquisasUsuarioStatus StatusDasPesquisas { get; }
        /// <summary>
        /// The averages and the grade are nullable, while the count of answered surveys and the
        /// progress always hold a value.
        /// </summary>
        decimal? MediaPre { get; }
        decimal? MediaPos { get; }
        int QtdDePesquisasRespondidas { get; }
        int? Nota { get; }
        int Andamento { get; }
        MotivoReprovacao? MotivoReprovacao { get; }
        DateTime? DataInscricao { get; }
        DateTime? DataDeInicio { get; }
        DateTime? DataDeConclusao { get; }
        string NomeDoCurso { get; }
        string NomeDaTurma { get; }
        /// <summary>
        /// Origins, categories and competencies each come as one joined string rather than as a
        /// list.
        /// </summary>
        string OrigensConcatenadas { get; }
        string CategoriasConcatenadas { get; }
        string CompetenciasConcatenadas { get; }

        /// <summary>
        /// The workload in decimal hours.
        /// </summary>
        string CargaHoraria { get; }

        CursoOnlineTipo TipoDeCursoOnline { get; }
        string Instituicao { get; }
        string NomeDoUsuario { get; }
        string Documento { get; }
        string Email { get; }
        string Matricula { get; }
        Sexo? Sexo { get; }
        /// <summary>
        /// Situacao holds the user's account status, which is separate from the course Status
        /// above.
        /// </summary>
        UsuarioStatus Situacao { get; }
        DateTime? DataDeAdmissao { get; }
        string NomeDaEmpresa { get; }
        string NomeDaDiretoria { get; }
        string NomeDoDepartamento { get; }
        string NomeDaUnidade { get; }
        string NomeDoCargo { get; }
        string NomeDoNivelDoCargo { get; }

        /// <summary>
        /// The department levels joined by '|'.
        /// </summary>
        string DepartamentoNiveis { get; }

        /// <summary>
        /// The leader's name, email, document and registration number close the row, all as text.
        /// </summary>
        string NomeDoLider { get; }
        string EmailDoLider { get; }
        string DocumentoDoLider { get; }
        string MatriculaDoLider { get; }
    }
}
