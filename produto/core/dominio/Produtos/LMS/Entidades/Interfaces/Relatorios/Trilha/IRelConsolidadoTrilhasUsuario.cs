/*
 * Read-only contract for one user's columns in the consolidated learning path reports, covering
 * identification, employer and cost centre, job, location, account state, admission date, the
 * leader's identity and the department hierarchy in two forms.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha
{
    /// <summary>
    /// The user data of a row of the consolidated learning path reports.
    /// </summary>
    public interface IRelConsolidadoTrilhasUsuario
    {
        int IdUsuario { get; }
        string MatriculaUsuario { get; }
        string DocumentoUsuario { get; }
        string NomeUsuario { get; }
        string EmailUsuario { get; }
        string EmpresaUsuario { get; }
        string CentroCustoUsuario { get; }
        string CargoUsuario { get; }
        string NivelUsuario { get; }
        string UnidadeUsuario { get; }
        string Pais { get; }
        string Estado { get; }
        string Cidade { get; }
        string SituacaoUsuario { get; }
        DateTime AdmissaoUsuario { get; }
        /// <summary>
        /// These four fields give the leader's document, registration, name and email, matching the
        /// user's own fields above.
        /// </summary>
        string DocumentoLider { get; }
        string MatriculaLider { get; }
        string NomeLider { get; }
        string EmailLider { get; }

        /// <summary>
        /// The department levels joined by '|'.
        /// </summary>
        string DepartamentoNiveis { get; }

        /// <summary>
        /// The department levels as separate entries, where DepartamentoNiveis holds them joined in
        /// one text.
        /// </summary>
        string[] DepartamentoNiveisList { get; }
    }
}
