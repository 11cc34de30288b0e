/*
 * Builds the detailed path report. For one path, it pairs every enrolment with every content of
 * that path. Each row is filled from the enrolled user's data, the content's settings and the
 * user's state in that content. All data come from a single DadosDeTrilhas.Carregar call, and the
 * rows are materialized before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.persistencia.Repositorios.Relatorios.Trilha;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioDetalhadoTrilhasUsuario
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;

        public RepositorioRelatorioDetalhadoTrilhasUsuario(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
        }

        /// <summary>
        /// One row per enrolment in the filter's path and content of the path, in the order of its
        /// sub-paths (contents outside them first). A content without a state of the user is
        /// "aIniciar"; the days left count down the content's deadline from the enrolment until it
        /// is concluded.
        /// </summary>
        public IEnumerable<IRelDetalhadoTrilhas> ObterRelatorio(FiltroRelatorioTrilhasDTO filtros)
        {
            // A positive IdIdioma is looked up. Zero, a negative id, or an id the lookup does not
            // find falls back to the default language. Example: IdIdioma 0 skips the lookup and
            // takes the default.
            var idioma = (filtros.IdIdioma > 0 ? _servicoIdioma.ObterPorId(filtros.IdIdioma) : null) ?? _servicoIdioma.ObterIdiomaPadrao();
            // Everything the rows need comes from this one load, keyed by the filter's path and
            // the chosen language's Id.
            var dados = DadosDeTrilhas.Carregar(_unidadeDeTrabalho, DadosDeTrilhas.DaTrilha, filtros.IdTrilha, idioma.Id);

            // Produces one row per pair of enrolment and content: an enrolment with three contents
            // gives three rows, and a path with no enrolments gives an empty list. ToList runs the
            // whole projection now, so the caller receives a finished list.
            return dados.Inscricoes.SelectMany(inscricao => dados.ConteudosDa(inscricao).Select(conteudo =>
            {
                // This is null when the user has no recorded state for the content. The row then
                // takes StatusAIniciar, with no grade or assessments, and "NA" for surveys.
                var estado = dados.EstadoDe(conteudo, inscricao.IdUsuario);
                var status = estado?.Status ?? DadosDeTrilhas.StatusAIniciar;
                // DiasRestantes counts whole days from the enrolment date (its time of day
                // ignored) to today and subtracts them from the deadline. A 30-day deadline on an
                // enrolment made 12 days ago leaves 18; one made 40 days ago leaves -10. It is
                // null when the content has no deadline or is concluded. A missing sub-path
                // becomes an empty string.
                return new RelDetalhadoTrilhas
                {
                    IdUsuario = inscricao.IdUsuario,
                    Matricula = inscricao.MatriculaUsuario,
                    Documento = inscricao.DocumentoUsuario,
                    Nome = inscricao.NomeUsuario,
                    Email = inscricao.EmailUsuario,
                    Empresa = inscricao.EmpresaUsuario,
                    CentroCusto = inscricao.CentroCustoUsuario,
                    DepartamentoNiveis = inscricao.DepartamentoNiveisList,
                    Cargo = inscricao.CargoUsuario,
                    Nivel = inscricao.NivelUsuario,
                    Unidade = inscricao.UnidadeUsuario,
                    Pais = inscricao.Pais,
                    Estado = inscricao.Estado,
                    Cidade = inscricao.Cidade,
                    Situacao = DadosDeTrilhas.RecursoDaSituacao(inscricao.StatusUsuario),
                    DataAdmissao = inscricao.AdmissaoUsuario,
                    VinculoTrilhaAtual = inscricao.VinculoTrilhaAtual,
                    Inscricao = inscricao.Inscricao,
                    LiderDocumento = inscricao.DocumentoLider,
                    LiderMatricula = inscricao.MatriculaLider,
                    LiderNome = inscricao.NomeLider,
                    LiderEmail = inscricao.EmailLider,
                    Subtrilha = conteudo.Subtrilha ?? string.Empty,
                    TipoConteudoTrilha = conteudo.Tipo,
                    IdTrilhaConteudo = conteudo.Id,
                    TituloConteudo = conteudo.Titulo,
                    Requisito = conteudo.Requisito,
                    Mandatorio = conteudo.Mandatorio,
                    StatusConteudo = status,
                    Nota = estado?.Nota,
                    PrazoDeRealizacao = conteudo.PrazoDeRealizacao,
                    DiasRestantes = conteudo.PrazoDeRealizacao.HasValue && status != DadosDeTrilhas.StatusConcluido
                        ? conteudo.PrazoDeRealizacao - (DateTime.Today - inscricao.Inscricao.Date).Days
                        : null,
                    AvaliacaoPre = estado?.AvaliacaoPre,
                    AvaliacaoPos = estado?.AvaliacaoPos,
                    Pesquisas = estado?.Pesquisas ?? "NA"
                };
            })).ToList();
        }
    }
}
