using System;
using br.ixvanor.produto.cms.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;
using br.ixvanor.produto.portifolio.dominio.Servicos;

namespace br.ixvanor.produto.portifolio.aplicacao.Servicos
{
    public class ServicoRelatorioPortfolio : IServicoRelatorioPortfolio
    {
        private readonly ServicoUsuario _servicoUsuario;
        private readonly ServicoCurriculo _servicoCurriculo;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoAluno _servicoAluno;
        private readonly ServicoConfiguracao _servicoConfiguracao;
        private readonly ServicoCMS _servicoCMS;
        private readonly ServicoLMS _servicoLMS;
        private readonly ServicoCursoExtracurricular _servicoCursoExtracurricular;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;

        public ServicoRelatorioPortfolio(
            ServicoUsuario servicoUsuario,
            ServicoCurriculo servicoCurriculo,
            IServicoIdioma servicoIdioma,
            ServicoAluno servicoAluno,
            ServicoConfiguracao servicoConfiguracao,
            ServicoCMS servicoCMS,
            ServicoLMS servicoLMS,
            ServicoCursoExtracurricular servicoCursoExtracurricular,
            IRepositorioGlobalizationResources repositorioGlobalizationResources)
        {
            _servicoUsuario = servicoUsuario;
            _servicoCurriculo = servicoCurriculo;
            _servicoIdioma = servicoIdioma;
            _servicoAluno = servicoAluno;
            _servicoConfiguracao = servicoConfiguracao;
            _servicoCMS = servicoCMS;
            _servicoLMS = servicoLMS;
            _servicoCursoExtracurricular = servicoCursoExtracurricular;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
        }

        public PerfilDTO ObtenhaDados(int idUsuario, int idIdioma)
        {
            throw new NotImplementedException("Report: RelatorioPortfolioPdf (J25)");
        }
    }
}
