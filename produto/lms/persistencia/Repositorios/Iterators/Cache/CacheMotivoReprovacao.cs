using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache
{
    /// <summary>
    /// Why each user failed each of the given learning path contents.
    /// </summary>
    public class CacheMotivoReprovacao
    {
        private readonly IEnumerable<int> _idsTrilhaConteudo;
        private Dictionary<(int, int), MotivoReprovacao> _motivos;

        public CacheMotivoReprovacao(IEnumerable<int> idsTrilhaConteudo)
        {
            _idsTrilhaConteudo = idsTrilhaConteudo;
        }

        /// <summary>
        /// The reason the user failed the content, or null when the user did not fail it; the
        /// reasons of all the contents are read on the first call.
        /// </summary>
        public MotivoReprovacao? ObtenhaMotivoReprovacao(int idTrilhaConteudo, int idUsuario)
        {
            if (_motivos == null)
            {
                var ids = _idsTrilhaConteudo.Distinct().ToList();
                using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
                {
                    _motivos = (ids.Any()
                            ? conexao.Query<(int IdTrilhaConteudo, int IdUsuario, int MotivoReprovacao)>("SELECT IdTrilhaConteudo, IdUsuario, MotivoReprovacao FROM TrilhaConteudoUsuario WHERE MotivoReprovacao IS NOT NULL AND IdTrilhaConteudo IN @ids", new { ids })
                            : Enumerable.Empty<(int IdTrilhaConteudo, int IdUsuario, int MotivoReprovacao)>())
                        .GroupBy(motivo => (motivo.IdTrilhaConteudo, motivo.IdUsuario))
                        .ToDictionary(grupo => grupo.Key, grupo => (MotivoReprovacao)grupo.First().MotivoReprovacao);
                }
            }

            MotivoReprovacao motivoReprovacao;
            return _motivos.TryGetValue((idTrilhaConteudo, idUsuario), out motivoReprovacao) ? motivoReprovacao : (MotivoReprovacao?)null;
        }
    }
}
