/*
 * Holds the language service, RepositorioSolicitacaoAlerta, ServicoTemaLayout and a Criptografia
 * instance, all injected. Building it requires a ServicoTemaLayout, which itself needs
 * RepositorioTemaLayout; the constructor stores the references unchanged and does no other work.
 */
using br.ixvanor.produto.core.aplicacao.Servicos.Personalizacoes;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Criptografia;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoComunicadoPortal
    {
        private readonly IServicoIdioma _servicoIdioma;
        private readonly RepositorioSolicitacaoAlerta _repositorioSolicitacaoAlerta;
        private readonly ServicoTemaLayout _servicoTemaLayout;
        private readonly Criptografia _criptografia;

        public ServicoComunicadoPortal(
            IServicoIdioma servicoIdioma,
            RepositorioSolicitacaoAlerta repositorioSolicitacaoAlerta,
            ServicoTemaLayout servicoTemaLayout,
            Criptografia criptografia)
        {
            _servicoIdioma = servicoIdioma;
            _repositorioSolicitacaoAlerta = repositorioSolicitacaoAlerta;
            _servicoTemaLayout = servicoTemaLayout;
            _criptografia = criptografia;
        }
    }
}
