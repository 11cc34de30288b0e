/*
 * Gathers the repositories and services of the content area through constructor injection and
 * offers a single query: a user's content history. That query goes straight to the participation
 * repository and never touches the unit of work or the other dependencies. Most of the injected
 * members are only stored here.
 */
using br.ixvanor.produto.cms.dominio.Repositorios;
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using System.Collections.Generic;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;

namespace br.ixvanor.produto.cms.aplicacao.Servicos
{
    public class ServicoCMS
    {
        private readonly ServicoConfiguracoesHome _servicoConfiguracoesHome;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioConteudo _repositorioConteudo;
        private readonly RepositorioLink _repositorioLink;
        private readonly IRepositorioArquivo _repositorioArquivo;
        private readonly RepositorioArtigo _repositorioArtigo;
        private readonly RepositorioVideo _repositorioVideo;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly ServicoLMS _servicoLMS;
        private readonly ServicoArquivosCms _servicoArquivosCms;
        private readonly RepositorioCategoriaUnica _repositorioCategoriaUnica;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoInformacoesConteudo _servicoInformacoesConteudo;
        private readonly RepositorioAudio _repositorioAudio;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly RepositorioConteudoBaseCategoriaUnica _repositorioConteudoBaseCategoriaUnica;
        /// <summary>
        /// ServicoGaleriaDeFotos also receives a ServicoCMS in its own constructor, so building
        /// either class needs an instance of the other already at hand.
        /// </summary>
        private readonly ServicoGaleriaDeFotos _servicoGaleriaDeFotos;
        private readonly RepositorioConteudoAluno _repositorioConteudoAluno;
        private readonly RepositorioGaleriaDeFotos _repositorioGaleriaDeFotos;
        private readonly RepositorioResponsavelConteudo _repositorioResponsavelConteudo;

        /// <summary>
        /// Only copies each argument into its field and checks none of them, so a null dependency
        /// stays null until some member uses it. Anyone constructing this by hand must supply all
        /// twenty-one parameters in exactly this order.
        /// </summary>
        public ServicoCMS(
            ServicoConfiguracoesHome servicoConfiguracoesHome,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioConteudo repositorioConteudo,
            RepositorioLink repositorioLink,
            IRepositorioArquivo repositorioArquivo,
            RepositorioArtigo repositorioArtigo,
            RepositorioVideo repositorioVideo,
            IRepositorioUsuario repositorioUsuario,
            ServicoLMS servicoLMS,
            ServicoArquivosCms servicoArquivosCms,
            RepositorioCategoriaUnica repositorioCategoriaUnica,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            IServicoIdioma servicoIdioma,
            ServicoInformacoesConteudo servicoInformacoesConteudo,
            RepositorioAudio repositorioAudio,
            IRepositorioPublicoAlvo repositorioPublicoAlvo,
            RepositorioConteudoBaseCategoriaUnica repositorioConteudoBaseCategoriaUnica,
            ServicoGaleriaDeFotos servicoGaleriaDeFotos,
            RepositorioConteudoAluno repositorioConteudoAluno,
            RepositorioGaleriaDeFotos repositorioGaleriaDeFotos,
            RepositorioResponsavelConteudo repositorioResponsavelConteudo)
        {
            _servicoConfiguracoesHome = servicoConfiguracoesHome;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConteudo = repositorioConteudo;
            _repositorioLink = repositorioLink;
            _repositorioArquivo = repositorioArquivo;
            _repositorioArtigo = repositorioArtigo;
            _repositorioVideo = repositorioVideo;
            _repositorioUsuario = repositorioUsuario;
            _servicoLMS = servicoLMS;
            _servicoArquivosCms = servicoArquivosCms;
            _repositorioCategoriaUnica = repositorioCategoriaUnica;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _servicoIdioma = servicoIdioma;
            _servicoInformacoesConteudo = servicoInformacoesConteudo;
            _repositorioAudio = repositorioAudio;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _repositorioConteudoBaseCategoriaUnica = repositorioConteudoBaseCategoriaUnica;
            _servicoGaleriaDeFotos = servicoGaleriaDeFotos;
            _repositorioConteudoAluno = repositorioConteudoAluno;
            _repositorioGaleriaDeFotos = repositorioGaleriaDeFotos;
            _repositorioResponsavelConteudo = repositorioResponsavelConteudo;
        }

        /// <summary>
        /// Returns one row per content the user accessed in any version, with the access count and
        /// the latest situation, ordered by title. The repository runs it on its own read-only
        /// connection rather than through the unit of work. An id with no participations gives an
        /// empty list, not null.
        /// </summary>
        public List<ConteudoExportacaoDTO> ObtenhaConteudosDoUsuario(int idUsuario)
        {
            return _repositorioConteudoAluno.ObterConteudosDoUsuario(idUsuario);
        }
    }
}
