/*
 * Holds RepositorioMoeda, the language service, ServicoAuditoriaSistema and a unit of work.
 * ServicoMoedaValor is built on this class, and ServicoMoedaCustoGanho on ServicoMoedaValor, so
 * this service sits at the base of that chain.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoMoeda
    {
        private readonly RepositorioMoeda _repositorioMoeda;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public ServicoMoeda(
            RepositorioMoeda repositorioMoeda,
            IServicoIdioma servicoIdioma,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioMoeda = repositorioMoeda;
            _servicoIdioma = servicoIdioma;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
