using System;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos.Solicitacoes;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Importacao
{
    public class ServicoImportarPresencasCursoPresencial : IServicoImportarPresencasCursoPresencial
    {
        private readonly ServicoCursoPresencial _servicoCursoPresencial;
        private readonly ServicoSolicitacao _servicoSolicitacao;
        private readonly ServicoAlunoAgenda _servicoAlunoAgenda;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;

        public ServicoImportarPresencasCursoPresencial(
            ServicoCursoPresencial servicoCursoPresencial,
            ServicoSolicitacao servicoSolicitacao,
            ServicoAlunoAgenda servicoAlunoAgenda,
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma)
        {
            _servicoCursoPresencial = servicoCursoPresencial;
            _servicoSolicitacao = servicoSolicitacao;
            _servicoAlunoAgenda = servicoAlunoAgenda;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
        }

        public void RegistrarPresenca(PresencaAlunoDTO presenca, int idUsuario, bool viaWebService)
        {
            throw new NotImplementedException("Imports: in-person courses, attendance, schedules, budget profiles, and the attendance web service (J29, J35, J36, J37, J38)");
        }
    }
}
