/*
 * Imports learning-object contents from a spreadsheet one row at a time, through
 * PlanilhaDeImportacao.Processar, which receives the row handler and returns the bytes this method
 * hands back. Each row is validated and refused by exception when its identifier already exists.
 * Otherwise it is stored as a published content plus its version 1 and committed.
 */
using System;
using br.ixvanor.produto.cms.dominio.Entidades;
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Creates learning-object contents, each with its first version. Columns: Identificador*
    /// (the client's code of the content, unique), Título*, Origem, Categoria, Carga horária.
    /// </summary>
    public class ProcessadorConteudo
    {
        public byte[] Processar(byte[] templateConteudo, int idTarefa, int idUsuario)
        {
            // Dependencies come from the service locator once per call and are shared by all rows
            // of that call.
            var unidadeDeTrabalho = ServiceLocator.Current.GetInstance<IUnidadeDeTrabalho>();
            var repositorioConteudo = ServiceLocator.Current.GetInstance<RepositorioConteudo>();

            return PlanilhaDeImportacao.Processar(templateConteudo, $"Importação de conteúdos (objetos de aprendizagem) pelo usuário {idUsuario}", idTarefa, 1, (folha, linha) =>
            {
                var identificador = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 1, "Identificador");
                var titulo = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 2, "Título");
                var cargaHoraria = PlanilhaDeImportacao.Numero(folha, linha, 5, "Carga horária");
                // Checked against stored contents before anything is created for the row, so a
                // refused row adds nothing.
                if (repositorioConteudo.ObterPorIdentificador(identificador) != null)
                    throw new ArgumentException($"Identificador já cadastrado: {identificador}");

                var conteudo = new Conteudo
                {
                    IdentificadorCliente = identificador,
                    Titulo = titulo,
                    Origem = NuloSeVazio(PlanilhaDeImportacao.Texto(folha, linha, 3)),
                    CategoriaUnica = NuloSeVazio(PlanilhaDeImportacao.Texto(folha, linha, 4)),
                    CargaHoraria = cargaHoraria,
                    Status = "Publicado",
                    DataUltimaAtualizacao = DateTime.Now
                };
                // The content goes to the repository first because the version is built from
                // conteudo.Id. Salvar on the unit of work then commits both together.
                repositorioConteudo.Salvar(conteudo);
                repositorioConteudo.Salvar(new ConteudoVersao { IdConteudo = conteudo.Id, Versao = 1, DataVersao = DateTime.Now });
                unidadeDeTrabalho.Salvar();
                return "conteúdo criado";
            });
        }

        private static string NuloSeVazio(string texto)
        {
            // Only the empty string becomes null, so optional columns are stored as absent.
            // Whitespace is kept as written.
            return texto.Length == 0 ? null : texto;
        }
    }
}
