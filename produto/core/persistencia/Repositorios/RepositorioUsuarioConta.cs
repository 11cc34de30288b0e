using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuarioConta : IRepositorioUsuarioConta
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioUsuarioConta(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IEnumerable<dynamic> ObterUsuariosMilhas(List<IUsuario> usuarios)
        {
            throw new NotImplementedException("No report reads the users' miles");
        }
    }
}
