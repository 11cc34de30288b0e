/*
 * Records completions of executed development-plan contents from a spreadsheet. Each row resolves
 * a user and finds the content by title among those of origin OrigemPE, or creates it with version
 * 1. It then marks that user's participation in the content's latest version as completed on the
 * given date and commits.
 */
using System;
using br.ixvanor.produto.cms.dominio.Entidades;
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Records the contents of users' executed development plans (PE): each row is a content a
    /// user completed; the content (origin "PE executado", by title) is created on first use.
    /// Columns: Login ou matrícula*, Título*, Carga horária, Data de conclusão*.
    /// </summary>
    public class ProcessadorConteudoUser
    {
        /// <summary>
        /// Used both to create contents and to look them up, so a content of any other origin with
        /// the same title is never reused.
        /// </summary>
        public const string OrigemPE = "PE executado";

        public byte[] Processar(byte[] templateConteudo, int idTarefa, int idUsuario)
        {
            var unidadeDeTrabalho = ServiceLocator.Current.GetInstance<IUnidadeDeTrabalho>();
            var repositorioConteudo = ServiceLocator.Current.GetInstance<RepositorioConteudo>();
            var repositorioConteudoAluno = ServiceLocator.Current.GetInstance<RepositorioConteudoAluno>();

            return PlanilhaDeImportacao.Processar(templateConteudo, $"Importação de conteúdos de PE executado pelo usuário {idUsuario}", idTarefa, 1, (folha, linha) =>
            {
                var usuario = PlanilhaDeImportacao.Usuario(folha, linha, 1);
                var titulo = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 2, "Título");
                var cargaHoraria = PlanilhaDeImportacao.Numero(folha, linha, 3, "Carga horária");
                var dataDeConclusao = PlanilhaDeImportacao.Data(folha, linha, 4, "Data de conclusão");
                // Unlike Carga horária, the date is required. A missing date refuses the row
                // before any lookup or write.
                if (dataDeConclusao == null)
                    throw new ArgumentException("Data de conclusão: campo obrigatório");

                var resultado = "conteúdo existente";
                var conteudo = repositorioConteudo.ObterPorTituloEOrigem(titulo, OrigemPE);
                ConteudoVersao versao;
                if (conteudo == null)
                {
                    // Carga horária is taken only when the content is created; rows for an
                    // existing content never change it.
                    conteudo = new Conteudo { Titulo = titulo, Origem = OrigemPE, CargaHoraria = cargaHoraria, Status = "Publicado", DataUltimaAtualizacao = DateTime.Now };
                    repositorioConteudo.Salvar(conteudo);
                    versao = new ConteudoVersao { IdConteudo = conteudo.Id, Versao = 1, DataVersao = DateTime.Now };
                    repositorioConteudo.Salvar(versao);
                    resultado = "conteúdo criado";
                }
                else
                {
                    // An existing content is linked through its latest version, not version 1.
                    versao = repositorioConteudo.ObterUltimaVersao(conteudo.Id);
                }

                // Reusing a participation found for the same version and user makes a re-imported
                // row update the date rather than add a second record.
                var participacao = repositorioConteudoAluno.ObterPorVersaoEUsuario(versao.Id, usuario.Id) ?? new ConteudoAluno { IdConteudoVersao = versao.Id, IdUsuario = usuario.Id };
                participacao.Situacao = "Concluído";
                participacao.Data = dataDeConclusao;
                repositorioConteudoAluno.Salvar(participacao);
                unidadeDeTrabalho.Salvar();
                // For example, a new title gives "conteúdo criado, conclusão registrada", and an
                // existing one gives "conteúdo existente, conclusão registrada".
                return resultado + ", conclusão registrada";
            });
        }
    }
}
