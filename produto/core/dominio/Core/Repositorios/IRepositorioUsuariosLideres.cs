/*
 * Builds the leader delegation report for one language and a set of companies; the date bounds and
 * the user status are nullable, and the modules narrow the rows.
 */
using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioUsuariosLideres
    {
        IEnumerable<RelatorioDelegacaoDeLideresDTO> ObterRelatorioDelegacaoDeLideres(int idIdioma, IEnumerable<int> idsEmpresas, DateTime? inicio,
            DateTime? fim, UsuarioStatus? usuarioStatus, IEnumerable<LiderModulo> modulosSistemas);
    }
}
