/*
 * Groups an in-person course's enrolments by lesson, with the lesson's name and the course date.
 */
using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    public interface IRelatorioCursoPresencialAula
    {
        int IdCurso { get; }
        string Aula { get; }
        DateTime DataCurso { get; }
        IList<IRelatorioCursoPresencialInscrito> Inscritos { get; }
    }
}
