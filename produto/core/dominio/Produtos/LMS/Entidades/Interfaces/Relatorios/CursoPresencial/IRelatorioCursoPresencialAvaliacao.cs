/*
 * Groups an in-person course's enrolments under one assessment, identified by its name.
 */
using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    public interface IRelatorioCursoPresencialAvaliacao
    {
        int IdCurso { get; }
        string Avaliacao { get; }
        IList<IRelatorioCursoPresencialInscrito> Inscritos { get; }
    }
}
