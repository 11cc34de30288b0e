using System;
using System.Collections.Generic;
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

        public IEnumerable<int> ObterIdsDosLideradosAtivos(int idUsuarioLider)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }
    }
}
