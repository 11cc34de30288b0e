/*
 * Looks up and saves contents and their versions through the unit of work's NHibernate session. It
 * uses LINQ queries for lookups and SaveOrUpdate for writes, and leaves flushing and committing to
 * whoever owns the unit of work.
 */
using System.Linq;
using br.ixvanor.produto.cms.dominio.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioConteudo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public RepositorioConteudo(IUnidadeDeTrabalho unidadeDeTrabalho, IRepositorioUsuario repositorioUsuario)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuario = repositorioUsuario;
        }

        /// <summary>
        /// First content with this client identifier, or null when none matches. With no ordering,
        /// which duplicate comes first is not fixed.
        /// </summary>
        public Conteudo ObterPorIdentificador(string identificadorCliente)
        {
            return _unidadeDeTrabalho.Sessao.Query<Conteudo>().FirstOrDefault(x => x.IdentificadorCliente == identificadorCliente);
        }

        public Conteudo ObterPorTituloEOrigem(string titulo, string origem)
        {
            return _unidadeDeTrabalho.Sessao.Query<Conteudo>().FirstOrDefault(x => x.Titulo == titulo && x.Origem == origem);
        }

        /// <summary>
        /// Chooses by the highest Versao number, not the latest DataVersao: versions 1, 2 and 3
        /// give the row with 3. Returns null when the content has no versions.
        /// </summary>
        public ConteudoVersao ObterUltimaVersao(int idConteudo)
        {
            return _unidadeDeTrabalho.Sessao.Query<ConteudoVersao>().Where(x => x.IdConteudo == idConteudo).OrderByDescending(x => x.Versao).FirstOrDefault();
        }

        /// <summary>
        /// SaveOrUpdate inserts an entity the session does not yet know and updates one it does.
        /// </summary>
        public void Salvar(Conteudo conteudo)
        {
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(conteudo);
        }

        public void Salvar(ConteudoVersao versao)
        {
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(versao);
        }
    }
}
