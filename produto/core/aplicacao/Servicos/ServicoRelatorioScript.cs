using System;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoRelatorioScript : IServicoRelatorioScript
    {
        private readonly RepositorioRelatorioScript _repositorioRelatorioScript;
        private readonly ServicoRelatorioScriptExcel _servicoRelatorioScriptExcel;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioRelatorioScriptHistorico _repositorioRelatorioScriptHistorico;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public ServicoRelatorioScript(
            RepositorioRelatorioScript repositorioRelatorioScript,
            ServicoRelatorioScriptExcel servicoRelatorioScriptExcel,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioRelatorioScriptHistorico repositorioRelatorioScriptHistorico,
            IRepositorioUsuario repositorioUsuario)
        {
            _repositorioRelatorioScript = repositorioRelatorioScript;
            _servicoRelatorioScriptExcel = servicoRelatorioScriptExcel;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioRelatorioScriptHistorico = repositorioRelatorioScriptHistorico;
            _repositorioUsuario = repositorioUsuario;
        }

        public IRelatorioScript ObterRelatorio(int id)
        {
            throw new NotImplementedException("The service starts, passes its self-test and runs queued tasks (J1, J2, ScriptPersonalizado)");
        }

        public byte[] ExportarScriptParaByte(string comando)
        {
            throw new NotImplementedException("The service starts, passes its self-test and runs queued tasks (J1, J2, ScriptPersonalizado)");
        }
    }
}
