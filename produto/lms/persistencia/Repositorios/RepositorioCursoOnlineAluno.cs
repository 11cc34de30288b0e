/*
 * Reads and saves a learner's rounds of an online course through the unit of work's session.
 * Saving is a fixed sequence: an NHibernate save, a flush, then a native UPDATE. The UPDATE copies
 * company, department, unit and job data from the learner's current position onto the same row, so
 * the row keeps a snapshot of the learner's position at save time.
 */
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using NHibernate.Linq;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoOnlineAluno
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioAluno _repositorioAluno;
        private readonly RepositorioCursosPatLevantamento _repositorioCursosPatLevantamento;
        private readonly ServicoMoedaMovimentacao _servicoMoedaMovimentacao;

        public RepositorioCursoOnlineAluno(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioAluno repositorioAluno,
            RepositorioCursosPatLevantamento repositorioCursosPatLevantamento,
            ServicoMoedaMovimentacao servicoMoedaMovimentacao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioAluno = repositorioAluno;
            _repositorioCursosPatLevantamento = repositorioCursosPatLevantamento;
            _servicoMoedaMovimentacao = servicoMoedaMovimentacao;
        }

        /// <summary>
        /// The learner's latest round in the course (null when never enrolled).
        /// </summary>
        public CursoOnlineUsuario ObterUltimaRodada(int idUsuario, int idCursoOnline)
        {
            // The highest NumeroRodada wins; rounds with equal numbers come back in no set order.
            return _unidadeDeTrabalho.Sessao.Query<CursoOnlineUsuario>()
                .Where(x => x.IdUsuario == idUsuario && x.IdCursoOnline == idCursoOnline)
                .OrderByDescending(x => x.NumeroRodada)
                .FirstOrDefault();
        }

        /// <summary>
        /// Saves the round with the company, department, unit and job of the learner's position, as the
        /// online course reports read them from the round.
        /// </summary>
        public void Salvar(CursoOnlineUsuario registro)
        {
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(registro);
            // The flush comes first so the round's insert or update reaches the database before
            // the native UPDATE below reads and rewrites that row by registro.Id.
            _unidadeDeTrabalho.Sessao.Flush();
            // The UPDATE bypasses the session, so the registro object in memory keeps whatever
            // values it had for the columns it sets.
            _unidadeDeTrabalho.Sessao.CreateSQLQuery(LotacaoDoAluno).SetInt32("id", registro.Id).ExecuteUpdate();
        }

        /// <summary>
        /// Every column is read from the position linked by Usuario.IdPosicao. When the user has no
        /// position, IdEmpresa becomes 0 through ISNULL and the other columns become NULL.
        /// DepartamentoNiveis is the first match for the round's own IdIdioma.
        /// </summary>
        private const string LotacaoDoAluno = @"UPDATE CursoOnlineUsuario SET
    IdEmpresa = ISNULL((SELECT p.IdEmpresa FROM Usuario u JOIN Posicao p ON p.Id = u.IdPosicao WHERE u.Id = CursoOnlineUsuario.IdUsuario), 0),
    IdDepartamento = (SELECT p.IdDepartamento FROM Usuario u JOIN Posicao p ON p.Id = u.IdPosicao WHERE u.Id = CursoOnlineUsuario.IdUsuario),
    IdUnidade = (SELECT p.IdUnidade FROM Usuario u JOIN Posicao p ON p.Id = u.IdPosicao WHERE u.Id = CursoOnlineUsuario.IdUsuario),
    NomeDaEmpresa = (SELECT e.Nome FROM Usuario u JOIN Posicao p ON p.Id = u.IdPosicao JOIN Empresa e ON e.Id = p.IdEmpresa WHERE u.Id = CursoOnlineUsuario.IdUsuario),
    NomeDoDepartamento = (SELECT d.Nome FROM Usuario u JOIN Posicao p ON p.Id = u.IdPosicao JOIN Departamento d ON d.Id = p.IdDepartamento WHERE u.Id = CursoOnlineUsuario.IdUsuario),
    DepartamentoNiveis = (SELECT TOP 1 dn.DepartamentoNiveis FROM Usuario u JOIN Posicao p ON p.Id = u.IdPosicao
        JOIN DepartamentoNiveisConcatenados dn ON dn.IdOriginal = p.IdDepartamento AND dn.IdIdioma = CursoOnlineUsuario.IdIdioma WHERE u.Id = CursoOnlineUsuario.IdUsuario),
    NomeDaUnidade = (SELECT un.Nome FROM Usuario u JOIN Posicao p ON p.Id = u.IdPosicao JOIN Unidade un ON un.Id = p.IdUnidade WHERE u.Id = CursoOnlineUsuario.IdUsuario),
    NomeDoCargo = (SELECT c.Nome FROM Usuario u JOIN Posicao p ON p.Id = u.IdPosicao JOIN Cargo c ON c.Id = p.IdCargo WHERE u.Id = CursoOnlineUsuario.IdUsuario)
WHERE Id = :id";
    }
}
