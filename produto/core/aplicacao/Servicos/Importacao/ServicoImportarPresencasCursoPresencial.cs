/*
 * Validates and records a student's place and status on an in-person course agenda. Both public
 * methods first resolve the agenda's date through ServicoCursoPresencial, which throws
 * ArgumentException when the agenda has no date. They then check membership through
 * ServicoAlunoAgenda before writing through it, so every refusal surfaces as an ArgumentException
 * before anything is written. RegistrarPresenca requires the student to be on the agenda already;
 * InserirNaAgenda requires the opposite.
 */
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

        /// <summary>
        /// Records the student's status at a session they are on (0 attended, 1 absent, 2 dispensed).
        /// </summary>
        public void RegistrarPresenca(PresencaAlunoDTO presenca, int idUsuario, bool viaWebService)
        {
            // Called only for its check: it throws when the agenda is not found, and the returned
            // date is discarded.
            ObterDataDaAgenda(presenca.IdAgenda);
            // Only 0, 1 and 2 pass; a Status of 3 or -1 is refused before the membership lookup
            // runs.
            if (presenca.Status < 0 || presenca.Status > 2)
                throw new ArgumentException($"Presença inválida: {presenca.Status}");
            if (!_servicoAlunoAgenda.EstaNaAgenda(presenca.IdAgenda, presenca.IdUsuario))
                throw new ArgumentException($"Usuário {presenca.IdUsuario} não está na agenda {presenca.IdAgenda}");
            _servicoAlunoAgenda.RegistrarPresenca(presenca.IdAgenda, presenca.IdUsuario, presenca.Status);
        }

        public DateTime InserirNaAgenda(int idAgenda, int idUsuario, bool ehHistorico)
        {
            var data = ObterDataDaAgenda(idAgenda);
            if (_servicoAlunoAgenda.EstaNaAgenda(idAgenda, idUsuario))
                throw new ArgumentException($"Usuário já está na agenda {idAgenda}");
            // A historical insertion passes status 0 and a normal one passes null, and the
            // ehHistorico flag is passed on as well.
            _servicoAlunoAgenda.Inserir(idAgenda, idUsuario, ehHistorico ? 0 : (int?)null, ehHistorico);
            // Returns the date resolved at the start, so callers get it without a second lookup.
            return data;
        }

        /// <summary>
        /// Turns a missing date into an ArgumentException naming the id, so callers never handle a
        /// null DateTime.
        /// </summary>
        private DateTime ObterDataDaAgenda(int idAgenda)
        {
            var data = _servicoCursoPresencial.ObterDataDaAgenda(idAgenda);
            if (data == null)
                throw new ArgumentException($"Agenda não encontrada: {idAgenda}");
            return data.Value;
        }
    }
}
