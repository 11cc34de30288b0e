/*
 * Service contract that gives the ids of a leader's active led users.
 */
using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.Servicos
{
    public interface IServicoUsuarioHierarquiaLMS
    {
        IEnumerable<int> ObterIdsDosLideradosAtivos(int idUsuarioLider);
    }
}
