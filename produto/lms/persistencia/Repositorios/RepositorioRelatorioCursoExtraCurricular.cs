using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoExtraCurricular;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Servicos;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioCursoExtraCurricular : IRepositorioRelatorioCursoExtraCurricular
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IServicoUsuarioHierarquiaLMS _servicoUsuarioHierarquiaLMS;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioDepartamentoNiveisConcatenados _repositorioDepartamentoNiveisConcatenados;

        public RepositorioRelatorioCursoExtraCurricular(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IServicoUsuarioHierarquiaLMS servicoUsuarioHierarquiaLMS,
            IRepositorioIdioma repositorioIdioma,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioDepartamentoNiveisConcatenados repositorioDepartamentoNiveisConcatenados)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoUsuarioHierarquiaLMS = servicoUsuarioHierarquiaLMS;
            _repositorioIdioma = repositorioIdioma;
            _repositorioUsuario = repositorioUsuario;
            _repositorioDepartamentoNiveisConcatenados = repositorioDepartamentoNiveisConcatenados;
        }

        public IEnumerable<IRelatorioCursoExtraCurricular> ObterRelatorio(FiltroRelatorioCursoExtraDTO filtros)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }
    }
}
