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
            return _unidadeDeTrabalho.Sessao.Query<CursoOnlineUsuario>()
                .Where(x => x.IdUsuario == idUsuario && x.IdCursoOnline == idCursoOnline)
                .OrderByDescending(x => x.NumeroRodada)
                .FirstOrDefault();
        }

        public void Salvar(CursoOnlineUsuario registro)
        {
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(registro);
        }
    }
}
