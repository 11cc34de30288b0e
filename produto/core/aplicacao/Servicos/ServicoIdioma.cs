/*
 * Implements IServicoIdioma by forwarding each query straight to IRepositorioIdioma, adding
 * nothing but the choice of a default language.
 */
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoIdioma : IServicoIdioma
    {
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public ServicoIdioma(IRepositorioIdioma repositorioIdioma, IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioIdioma = repositorioIdioma;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IIdioma ObterIdiomaCorrente()
        {
            // Which language is current is decided by the repository; its answer is passed through
            // unchanged.
            return _repositorioIdioma.ObterIdiomaCorrente();
        }

        /// <summary>
        /// The platform's first language.
        /// </summary>
        public IIdioma ObterIdiomaPadrao()
        {
            // Takes the first item in the repository's order, so the default changes if that order
            // does; with no languages it returns null.
            return _repositorioIdioma.ObterTodos().FirstOrDefault();
        }

        public IIdioma ObterPorId(int id)
        {
            return _repositorioIdioma.ObterPorId(id);
        }

        public IEnumerable<IIdioma> ObterTodos()
        {
            return _repositorioIdioma.ObterTodos();
        }
    }
}
