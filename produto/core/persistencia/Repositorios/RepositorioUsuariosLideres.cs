using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuariosLideres : IRepositorioUsuariosLideres
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioUsuariosLideres(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IEnumerable<RelatorioDelegacaoDeLideresDTO> ObterRelatorioDelegacaoDeLideres(int idIdioma, IEnumerable<int> idsEmpresas, DateTime? inicio, DateTime? fim, UsuarioStatus? usuarioStatus, IEnumerable<LiderModulo> modulosSistemas)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }
    }
}
