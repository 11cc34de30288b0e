using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache
{
    /// <summary>
    /// Why each user failed each of the given learning path contents.
    /// </summary>
    public class CacheMotivoReprovacao
    {
        private readonly IEnumerable<int> _idsTrilhaConteudo;

        public CacheMotivoReprovacao(IEnumerable<int> idsTrilhaConteudo)
        {
            _idsTrilhaConteudo = idsTrilhaConteudo;
        }

        /// <summary>
        /// The reason the user failed the content, or null when the user did not fail it.
        /// </summary>
        public MotivoReprovacao? ObtenhaMotivoReprovacao(int idTrilhaConteudo, int idUsuario)
        {
            throw new NotImplementedException("Reports: TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias (J12, J13, J14, J15)");
        }
    }
}
