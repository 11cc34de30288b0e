/*
 * Turns each row of an uploaded spreadsheet into one user's participation record on the newest
 * version of a content. The bytes and a row callback go to PlanilhaDeImportacao.Processar, and its
 * bytes are returned. Each row looks up the content, the user and the latest version, then creates
 * or updates the one ConteudoAluno for that version and user and saves it. An invalid value stops
 * the row with an ArgumentException whose message names the field or the missing item.
 */
using System;
using br.ixvanor.produto.cms.dominio.Entidades;
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Records users' participation in the latest version of existing contents (a user's earlier
    /// record in that version is updated). Columns: Identificador do conteúdo*, Login ou
    /// matrícula*, Situação* (as the reports show it, e.g. Concluído, Em andamento), Data.
    /// </summary>
    public class ProcessadorParticipacaoConteudo
    {
        public byte[] Processar(byte[] templateParticipacaoConteudo, int idTarefa, int idUsuario)
        {
            // Services are resolved once per call and captured by the row callback, so every row
            // shares the same unit of work and repositories.
            var unidadeDeTrabalho = ServiceLocator.Current.GetInstance<IUnidadeDeTrabalho>();
            var repositorioConteudo = ServiceLocator.Current.GetInstance<RepositorioConteudo>();
            var repositorioConteudoAluno = ServiceLocator.Current.GetInstance<RepositorioConteudoAluno>();

            return PlanilhaDeImportacao.Processar(templateParticipacaoConteudo, $"Importação de participações em conteúdos pelo usuário {idUsuario}", idTarefa, 2, (folha, linha) =>
            {
                var identificador = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 1, "Identificador do conteúdo");
                var conteudo = repositorioConteudo.ObterPorIdentificador(identificador);
                if (conteudo == null)
                    throw new ArgumentException($"Conteúdo não encontrado: {identificador}");
                var usuario = PlanilhaDeImportacao.Usuario(folha, linha, 2);
                var situacao = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 3, "Situação");
                // When no date is read from the cell, the participation is stamped with the local
                // time of the import.
                var data = PlanilhaDeImportacao.Data(folha, linha, 4, "Data") ?? DateTime.Now;
                var versao = repositorioConteudo.ObterUltimaVersao(conteudo.Id);
                if (versao == null)
                    throw new ArgumentException($"Conteúdo sem versão: {identificador}");

                // The lookup by version and user keeps one record per pair, so importing the same
                // user twice for a content updates the first record and the result says
                // "atualizada".
                var participacao = repositorioConteudoAluno.ObterPorVersaoEUsuario(versao.Id, usuario.Id);
                var resultado = participacao == null ? "participação registrada" : "participação atualizada";
                participacao = participacao ?? new ConteudoAluno { IdConteudoVersao = versao.Id, IdUsuario = usuario.Id };
                participacao.Situacao = situacao;
                participacao.Data = data;
                repositorioConteudoAluno.Salvar(participacao);
                // The unit of work is saved inside the callback, after every row, not once at the
                // end.
                unidadeDeTrabalho.Salvar();
                return $"{resultado} em {conteudo.Titulo} (versão {versao.Versao})";
            });
        }
    }
}
