using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache
{
    /// <summary>
    /// The responsible body (exposure factor) of each of the given users, in the given language.
    /// </summary>
    public class CacheOrgaoResponsavel
    {
        private readonly int _idIdioma;
        private readonly IEnumerable<int> _idsUsuarios;
        private Dictionary<int, string> _orgaosPorUsuario;

        public CacheOrgaoResponsavel(int idIdioma, IEnumerable<int> idsUsuarios)
        {
            _idIdioma = idIdioma;
            _idsUsuarios = idsUsuarios;
        }

        /// <summary>
        /// The description of the user's responsible body in the language; empty when he has none.
        /// The descriptions of all the given users are read on the first call.
        /// </summary>
        public string ObtenhaOrgaoResponsavel(int idUsuario)
        {
            if (_orgaosPorUsuario == null)
            {
                using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
                {
                    _orgaosPorUsuario = conexao.Query(@"SELECT u.Id, t.Descricao FROM Usuario u
                            INNER JOIN OrgaoResponsavelTraducao t ON t.IdOrgaoResponsavel = u.IdOrgaoResponsavel AND t.IdIdioma = @idIdioma
                            WHERE u.Id IN @idsUsuarios", new { idIdioma = _idIdioma, idsUsuarios = _idsUsuarios.ToList() })
                        .ToDictionary(linha => (int)linha.Id, linha => (string)linha.Descricao);
                }
            }
            return _orgaosPorUsuario.TryGetValue(idUsuario, out var descricao) ? descricao : string.Empty;
        }
    }
}
