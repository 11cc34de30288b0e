/*
 * Finds who reports to a leader by walking the position hierarchy: a user counts as led when the
 * parent of their position is held by the leader. The query runs through the user repository, only
 * ids come back, and the result is materialised into a list at call time. Later changes in the
 * data therefore do not alter a sequence that has already been returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.dominio.Servicos.Implementados
{
    public class ServicoUsuarioHierarquiaLMS : IServicoUsuarioHierarquiaLMS
    {
        private readonly RepositorioUsuarioHierarquiaLMS _repositorioUsuarioHierarquiaLMS;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioRelatorioDeStatusDaEquipeNosCursos _repositorioRelatorioDeStatusDaEquipeNosCursos;
        private readonly IRepositorioDepartamento _repositorioDepartamento;

        public ServicoUsuarioHierarquiaLMS(
            RepositorioUsuarioHierarquiaLMS repositorioUsuarioHierarquiaLMS,
            IRepositorioUsuario repositorioUsuario,
            RepositorioRelatorioDeStatusDaEquipeNosCursos repositorioRelatorioDeStatusDaEquipeNosCursos,
            IRepositorioDepartamento repositorioDepartamento)
        {
            _repositorioUsuarioHierarquiaLMS = repositorioUsuarioHierarquiaLMS;
            _repositorioUsuario = repositorioUsuario;
            _repositorioRelatorioDeStatusDaEquipeNosCursos = repositorioRelatorioDeStatusDaEquipeNosCursos;
            _repositorioDepartamento = repositorioDepartamento;
        }

        /// <summary>
        /// Only direct reports are returned, because the match looks one level up at PosicaoPai.
        /// For example, if leader 7 holds position A, a user in position B whose parent is A is
        /// returned, but a user in position C under B is not. A leader id that matches no one gives
        /// an empty list.
        /// </summary>
        public IEnumerable<int> ObterIdsDosLideradosAtivos(int idUsuarioLider)
        {
            // The led users are those whose position hangs from the leader's position; only the
            // active ones (also those out of their access period) count.
            return _repositorioUsuario.ObterTodosOndeLazy(u => u.Posicao.PosicaoPai.Usuario.Id == idUsuarioLider
                                                               && (u.Status == UsuarioStatus.Ativo || u.Status == UsuarioStatus.ForaDeTempoDeAcesso))
                                      .Select(u => u.Id)
                                      .ToList();
        }
    }
}
