/*
 * Finds and saves online classes through the unit of work's NHibernate session.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using NHibernate.Linq;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTurmaOnline
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTurmaOnline(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public TurmaOnline ObterPorCursoENome(int idCursoOnline, string nome)
        {
            // Matches the course and the name exactly and returns null when no class matches.
            return _unidadeDeTrabalho.Sessao.Query<TurmaOnline>().FirstOrDefault(x => x.IdCursoOnline == idCursoOnline && x.Nome == nome);
        }

        public void Salvar(TurmaOnline turma)
        {
            // SaveOrUpdate inserts a new class or updates a known one. The SQL reaches the
            // database when the session flushes.
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(turma);
        }
    }
}
