/*
 * Keeps the dependencies for target-audience rules: the unit of work, the rule repository, and the
 * target-audience service and repository. Each is passed to the constructor and held in a
 * read-only field.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoRegraDePublicoAlvo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioRegraDePublicoAlvo _repositorioRegraDePublicoAlvo;
        private readonly ServicoPublicoAlvo _servicoPublicoAlvo;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;

        /// <summary>
        /// Stores each argument unchanged with no null check, so a missing dependency surfaces only
        /// when a field is used.
        /// </summary>
        public ServicoRegraDePublicoAlvo(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioRegraDePublicoAlvo repositorioRegraDePublicoAlvo,
            ServicoPublicoAlvo servicoPublicoAlvo,
            IRepositorioPublicoAlvo repositorioPublicoAlvo)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioRegraDePublicoAlvo = repositorioRegraDePublicoAlvo;
            _servicoPublicoAlvo = servicoPublicoAlvo;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
        }
    }
}
