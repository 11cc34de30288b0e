/*
 * Routes each import to its processor, passing the template bytes plus the task id and, where
 * needed, user, schedule or budget-plan ids, and returns the processor's bytes unchanged. The
 * combined imports call two single imports one after another with the same task id and pack both
 * logs into one zip through Compactar. Nothing here catches exceptions, so a processor failure
 * reaches the caller. In a combined import such a failure also stops the second step from running.
 */
using System;
using System.IO;
using br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.lms.dominio.DTO.Importacao;
using ICSharpCode.SharpZipLib.Zip;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Importacao
{
    /// <summary>
    /// Runs the imports: each one reads the uploaded spreadsheet through its processor and returns
    /// the bytes of its result file (a text log, or a zip of two logs for the combined imports).
    /// </summary>
    public class ServicoDeImportacao
    {
        private readonly ProcessadorCursoOnline _processadorCursoOnline;
        private readonly ProcessadorParticipacaoCursoOnline _processadorParticipacaoCursoOnline;
        private readonly ProcessadorPresencaCursoPresencial _processadorPresencaCursoPresencial;
        private readonly ProcessadorConteudo _processadorConteudo;
        private readonly ProcessadorConteudoUser _processadorConteudoUser;
        private readonly ProcessadorParticipacaoConteudo _processadorParticipacaoConteudo;
        private readonly ProcessadorMoedas _processadorMoedas;
        private readonly ProcessadorAgendaCursoPresencial _processadorAgendaCursoPresencial;
        private readonly ProcessadorCursoPresencial _processadorCursoPresencial;
        private readonly ProcessadorPerfilOrcamento _processadorPerfilOrcamento;

        /// <summary>
        /// Only stores the ten processors; none is checked for null, so a missing one fails at the
        /// first import that uses it.
        /// </summary>
        public ServicoDeImportacao(
            ProcessadorCursoOnline processadorCursoOnline,
            ProcessadorParticipacaoCursoOnline processadorParticipacaoCursoOnline,
            ProcessadorPresencaCursoPresencial processadorPresencaCursoPresencial,
            ProcessadorConteudo processadorConteudo,
            ProcessadorConteudoUser processadorConteudoUser,
            ProcessadorParticipacaoConteudo processadorParticipacaoConteudo,
            ProcessadorMoedas processadorMoedas,
            ProcessadorAgendaCursoPresencial processadorAgendaCursoPresencial,
            ProcessadorCursoPresencial processadorCursoPresencial,
            ProcessadorPerfilOrcamento processadorPerfilOrcamento)
        {
            _processadorCursoOnline = processadorCursoOnline;
            _processadorParticipacaoCursoOnline = processadorParticipacaoCursoOnline;
            _processadorPresencaCursoPresencial = processadorPresencaCursoPresencial;
            _processadorConteudo = processadorConteudo;
            _processadorConteudoUser = processadorConteudoUser;
            _processadorParticipacaoConteudo = processadorParticipacaoConteudo;
            _processadorMoedas = processadorMoedas;
            _processadorAgendaCursoPresencial = processadorAgendaCursoPresencial;
            _processadorCursoPresencial = processadorCursoPresencial;
            _processadorPerfilOrcamento = processadorPerfilOrcamento;
        }

        /// <summary>
        /// Courses first, so that the participation rows find them; a zip of both logs.
        /// </summary>
        public byte[] ExecutarImportacaoCursoEParticipacao(byte[] templateCurso, byte[] templateParticipacao, bool novaRodada, int idTarefa)
        {
            // If this step throws, the participation import never runs and no zip is built. Both
            // steps receive the same idTarefa.
            var logCursos = ExecutarImportacaoCursoOnline(templateCurso, idTarefa);
            var logParticipacoes = ExecutarImportacaoCursoOnlineParticipacao(templateParticipacao, novaRodada, idTarefa);
            // The entry names are fixed, and the zip holds cursos.txt first and participacoes.txt
            // second.
            return Compactar("cursos.txt", logCursos, "participacoes.txt", logParticipacoes);
        }

        public byte[] ExecutarImportacaoCursoOnlineParticipacao(byte[] templateParticipacao, bool novaRodada, int idTarefa)
        {
            return _processadorParticipacaoCursoOnline.Processar(templateParticipacao, novaRodada, idTarefa);
        }

        public byte[] ExecutarImportacaoCursoOnline(byte[] templateCurso, int idTarefa)
        {
            return _processadorCursoOnline.Processar(templateCurso, idTarefa);
        }

        public byte[] ExecutarImportacaoPresencaCursoPresencial(FiltrosImportacaoDTO filtros, TarefasInformacaoDTO tarefa)
        {
            // Unlike the other imports this one takes DTOs: the template comes from filtros and
            // both ids come from tarefa. A null filtros or tarefa throws before the processor
            // runs.
            return _processadorPresencaCursoPresencial.Processar(filtros.TemplatePresencaCursoPresencial, tarefa.Id, tarefa.IdUsuario);
        }

        /// <summary>
        /// Imports learning-object contents, or executed PE contents when ehConteudoDePEExecutado
        /// is true.
        /// </summary>
        public byte[] ExecutarImportacaoConteudo(byte[] templateConteudo, int idTarefa, int idUsuario, bool ehConteudoDePEExecutado)
        {
            // True selects ProcessadorConteudoUser and false selects ProcessadorConteudo; both
            // receive the same template, task and user arguments.
            return ehConteudoDePEExecutado
                ? _processadorConteudoUser.Processar(templateConteudo, idTarefa, idUsuario)
                : _processadorConteudo.Processar(templateConteudo, idTarefa, idUsuario);
        }

        public byte[] ExecutarImportacaoConteudoParticipacao(byte[] templateParticipacaoConteudo, int idTarefa, int idUsuario)
        {
            return _processadorParticipacaoConteudo.Processar(templateParticipacaoConteudo, idTarefa, idUsuario);
        }

        /// <summary>
        /// Contents first, so that the participation rows find them; a zip of both logs.
        /// </summary>
        public byte[] ExecutarImportacaoConteudoEParticipacao(byte[] templateConteudo, byte[] templateParticipacaoConteudo, int idTarefa, int idUsuario)
        {
            // Passes false, so the combined import always goes through ProcessadorConteudo and
            // never through ProcessadorConteudoUser.
            var logConteudos = ExecutarImportacaoConteudo(templateConteudo, idTarefa, idUsuario, false);
            var logParticipacoes = ExecutarImportacaoConteudoParticipacao(templateParticipacaoConteudo, idTarefa, idUsuario);
            return Compactar("conteudos.txt", logConteudos, "participacoes.txt", logParticipacoes);
        }

        public byte[] ExecutarImportacaoMoedas(byte[] templateMoedas, int idTarefa)
        {
            return _processadorMoedas.Processar(templateMoedas, idTarefa);
        }

        public byte[] ExecutarImportacaoAgendaCursoPresencial(byte[] templateAgendaCursoPresencial, int idTarefa, int idAgenda, int idUsuario, bool ehHistorico)
        {
            return _processadorAgendaCursoPresencial.Processar(templateAgendaCursoPresencial, idTarefa, idAgenda, idUsuario, ehHistorico);
        }

        public byte[] ExecutarImportacaoCursoPresencial(byte[] templateCursoPresencial, int idTarefa)
        {
            return _processadorCursoPresencial.Processar(templateCursoPresencial, idTarefa);
        }

        public byte[] ExecutarImportacaoPerfilOrcamento(byte[] templatePerfilOrcamento, int idTarefa, int idPlanoOrcamento)
        {
            return _processadorPerfilOrcamento.Processar(templatePerfilOrcamento, idTarefa, idPlanoOrcamento);
        }

        /// <summary>
        /// Builds an in-memory zip with two entries written in argument order. A null arquivo
        /// throws at arquivo.Length, and an empty array gives a zero-length entry.
        /// </summary>
        private static byte[] Compactar(string nome1, byte[] arquivo1, string nome2, byte[] arquivo2)
        {
            using (var memoria = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(memoria))
                {
                    // The tuple array fixes the order: nome1 with arquivo1 becomes the first entry
                    // and nome2 with arquivo2 the second.
                    foreach (var (nome, arquivo) in new[] { (nome1, arquivo1), (nome2, arquivo2) })
                    {
                        zip.PutNextEntry(new ZipEntry(nome));
                        zip.Write(arquivo, 0, arquivo.Length);
                        // CloseEntry finishes the current entry before the next PutNextEntry
                        // starts another.
                        zip.CloseEntry();
                    }
                }
                // Read only after the ZipOutputStream is disposed, since disposing it writes the
                // zip's central directory. MemoryStream.ToArray still works after the zip has
                // closed the underlying stream.
                return memoria.ToArray();
            }
        }
    }
}
