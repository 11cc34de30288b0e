/*
 * Describes, read-only, one certificate of an in-person course, with the holder's identity and
 * workplace and the dates of expiry, renewal and validity.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// A certificate issued for an in-person course.
    /// </summary>
    public interface IRelatorioCursoPresencialCertificado
    {
        int IdCurso { get; }
        /// <summary>
        /// The certificate has its own id beside the course id, plus a text code.
        /// </summary>
        int CertificadoId { get; }
        string Codigo { get; }
        string Nome { get; }
        string UsuarioNome { get; }
        string UsuarioLogin { get; }
        string UsuarioEmail { get; }
        string UsuarioCargo { get; }
        string UsuarioDepartamento { get; }
        string UsuarioLocal { get; }
        /// <summary>
        /// The holder's registration date always holds a value; every certificate date below it is
        /// nullable.
        /// </summary>
        DateTime UsuarioRegistroDataCriacao { get; }
        DateTime? DataExpiraCertificado { get; }
        DateTime? DataInicioRenovacaoCertificado { get; }
        DateTime? RenovacaoProximoPrazoEm { get; }
        DateTime? ValidadeCertificadoInicio { get; }
        DateTime? UltimoLogCertificadoData { get; }
    }
}
