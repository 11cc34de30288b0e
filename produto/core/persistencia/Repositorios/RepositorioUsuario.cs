using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuario : IRepositorioUsuario
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;

        public RepositorioUsuario(IUnidadeDeTrabalho unidadeDeTrabalho, IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
        }

        public IUsuario ObterPorId(int id)
        {
            return _unidadeDeTrabalho.Sessao.Get<Usuario>(id);
        }

        public IQueryable<Usuario> ObterTodosOndeLazy(Expression<Func<Usuario, bool>> condicao)
        {
            return _unidadeDeTrabalho.Sessao.Query<Usuario>().Where(condicao);
        }

        public IQueryable<IUsuario> ObterQueryUsuariosPermitidosRestricaoEPublicoAlvo(int idUsuarioLogado, string status, List<int> idsPerfisAlvo)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }

        public IQueryable<UsuarioRelatorioDTO> ObterQueryUsuariosPermitidosRestricaoEPublicoAlvoDapper(int idUsuarioLogado, bool possuiRestricaoEmpresa, FiltrosRelatorioBaseUsuariosDTO filtros, IEnumerable<int> idsEmpresas, List<int> idsPerfisAlvo)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }

        public List<ConsultaUsuarioGruposDeAcessoDTO> ObtenhaGruposDeAcessoTratadoDosUsuarios(List<int> idsUsuario)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }

        public IQueryable<int> ObterQueryIdUsuariosPermitidosRestricao(int idUsuarioLogado)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }
    }
}
