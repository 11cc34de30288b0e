/*
 * Describes, read-only, an enrolment's class history: enrolment and completion dates, status name,
 * approval and grade, each either nullable or text.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// An enrolment's class history.
    /// </summary>
    public interface IRelatorioCursoPresencialTurmaHistorico
    {
        DateTime? DataInscricao { get; }
        DateTime? DataRealizadoAte { get; }
        string StatusTurmaUsuarioNome { get; }
        bool? UsuarioAprovado { get; }
        string AlunoCursoNota { get; }
    }
}
