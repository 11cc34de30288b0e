/*
 * Groups an in-person course's enrolments under one class, identified by its name.
 */
using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    public interface IRelatorioCursoPresencialTurma
    {
        int IdCurso { get; }
        string Turma { get; }
        IList<IRelatorioCursoPresencialInscrito> Inscritos { get; }
    }
}
