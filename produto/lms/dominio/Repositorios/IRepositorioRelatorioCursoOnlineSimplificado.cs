/*
 * Repository contract that returns the simplified online course report rows for the given filters
 * and an integer tipoData chosen by the caller.
 */
using System.Collections.Generic;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioRelatorioCursoOnlineSimplificado
    {
        IEnumerable<RelatorioCursoOnlineSimplificado> ObterDadosViaProcedure(FiltrosRelatorioCursoOnlineSimplificadoDTO filtros, int tipoData);
    }
}
