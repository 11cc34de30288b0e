using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra.Criptografia;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoQRCode : IServicoQRCode
    {
        private readonly ServicoConfiguracoesQRCode _servicoConfiguracoesQRCode;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioQRCode _repositorioQRCode;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly Criptografia _criptografia;

        public ServicoQRCode(
            ServicoConfiguracoesQRCode servicoConfiguracoesQRCode,
            IRepositorioUsuario repositorioUsuario,
            RepositorioQRCode repositorioQRCode,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            Criptografia criptografia)
        {
            _servicoConfiguracoesQRCode = servicoConfiguracoesQRCode;
            _repositorioUsuario = repositorioUsuario;
            _repositorioQRCode = repositorioQRCode;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _criptografia = criptografia;
        }
    }
}
