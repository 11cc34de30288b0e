/*
 * Implements IServicoRelatoriosTrilha as a thin pass-through. Each report method hands its input
 * to a concrete repository from the persistence layer and returns that repository's result
 * unchanged. The repositories arrive through the constructor and are held read-only, so the
 * service keeps no state of its own between calls.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.dominio.Servicos.Implementados
{
    public class ServicoRelatoriosTrilha : IServicoRelatoriosTrilha
    {
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioRelatorioDetalhadoTrilhasUsuario _repositorioRelatorioDetalhadoTrilhasUsuario;
        private readonly RepositorioRelatorioSolicitacoesPendenteTrilhas _repositorioRelatorioSolicitacoesPendenteTrilhas;

        public ServicoRelatoriosTrilha(
            IRepositorioUsuario repositorioUsuario,
            RepositorioRelatorioDetalhadoTrilhasUsuario repositorioRelatorioDetalhadoTrilhasUsuario,
            RepositorioRelatorioSolicitacoesPendenteTrilhas repositorioRelatorioSolicitacoesPendenteTrilhas)
        {
            _repositorioUsuario = repositorioUsuario;
            _repositorioRelatorioDetalhadoTrilhasUsuario = repositorioRelatorioDetalhadoTrilhasUsuario;
            _repositorioRelatorioSolicitacoesPendenteTrilhas = repositorioRelatorioSolicitacoesPendenteTrilhas;
        }

        public IEnumerable<IRelDetalhadoTrilhas> ObterUsuariosRelatorioDetalhado(FiltroRelatorioTrilhasDTO filtros)
        {
            // No extra filtering or mapping happens here; the repository alone decides which rows
            // the filter selects.
            return _repositorioRelatorioDetalhadoTrilhasUsuario.ObterRelatorio(filtros);
        }

        public IEnumerable<IRelatorioSolicitacoesPendenteTrilhas> ObterRelatorioSolicitacoesPendente(FiltroRelatorioSolicitacoesTrilhasDTO filtros, int idIdioma)
        {
            // The pending-requests rows come straight from the repository, built for the given
            // language id.
            return _repositorioRelatorioSolicitacoesPendenteTrilhas.ObterRelatorio(idIdioma);
        }
    }
}
