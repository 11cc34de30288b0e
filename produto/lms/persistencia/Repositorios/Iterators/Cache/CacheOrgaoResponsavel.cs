using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache
{
    /// <summary>
    /// The responsible body (exposure factor) of each of the given users, in the given language.
    /// </summary>
    public class CacheOrgaoResponsavel
    {
        private readonly int _idIdioma;
        private readonly IEnumerable<int> _idsUsuarios;

        public CacheOrgaoResponsavel(int idIdioma, IEnumerable<int> idsUsuarios)
        {
            _idIdioma = idIdioma;
            _idsUsuarios = idsUsuarios;
        }

        public string ObtenhaOrgaoResponsavel(int idUsuario)
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }
    }
}
