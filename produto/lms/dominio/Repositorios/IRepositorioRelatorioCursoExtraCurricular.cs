/*
 * Repository contract that returns the extracurricular course report rows, typed by interface, for
 * the given filter DTO.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoExtraCurricular;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioRelatorioCursoExtraCurricular
    {
        IEnumerable<IRelatorioCursoExtraCurricular> ObterRelatorio(FiltroRelatorioCursoExtraDTO filtros);
    }
}
