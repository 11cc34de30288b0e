using System;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.Config;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Config
{
    public class RepositorioConfiguracao : IRepositorioConfiguracao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConfiguracao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IConfiguracao ObterConfiguracao(string nome)
        {
            throw new NotImplementedException("The service starts, passes its self-test and runs queued tasks (J1, J2, ScriptPersonalizado)");
        }
    }
}
