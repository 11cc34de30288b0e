/*
 * Describes, read-only, one pending learning path request: the path, its number of approval
 * levels, the requester's identity and organisation, the request and deadline dates, and the
 * approver with the approver's level.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha
{
    /// <summary>
    /// A learning path request awaiting approval, with its requester and its approver.
    /// </summary>
    public interface IRelatorioSolicitacoesPendenteTrilhas
    {
        int Id { get; }
        string Titulo { get; }
        string Descricao { get; }
        int QuantidadeNivelAprovacao { get; }
        string DocumentoTipo { get; }
        string Documento { get; }
        string Nome { get; }
        string Status { get; }
        string Matricula { get; }
        string Empresa { get; }
        string CentroCusto { get; }
        string Departamento { get; }
        string Cargo { get; }
        string NiveDeCargo { get; }
        string Unidade { get; }
        string Pais { get; }
        DateTime DataSolicitacao { get; }
        DateTime DataPrazoAprovacao { get; }
        /// <summary>
        /// The requester's user id is nullable, while the approver level is always an integer.
        /// </summary>
        int? IdUsuario { get; }
        string NomeAprovador { get; }
        /// <summary>
        /// The approver's document type and document members start in lower case, unlike the rest,
        /// and must be used as spelled.
        /// </summary>
        string documentoTipoAprovador { get; }
        string documentoAprovador { get; }
        string EmailAprovador { get; }
        int NivelAprovador { get; }
    }
}
