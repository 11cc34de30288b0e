/*
 * Collects eighteen dependencies and stores each in a read-only field. They range from the gallery
 * and gallery-item repositories to the CMS, LMS, survey, tag, gap and target-audience services. No
 * member reads any of them, so the class only ties these pieces together. ServicoCMS in turn takes
 * a ServicoGaleriaDeFotos, so each constructor needs an instance of the other.
 */
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.survey.aplicacao.Servicos;

namespace br.ixvanor.produto.cms.aplicacao.Servicos
{
    public class ServicoGaleriaDeFotos
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioGaleriaDeFotos _repositorioGaleriaDeFotos;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly ServicoMoedaCustoGanho _servicoMoedaCustoGanho;
        /// <summary>
        /// Two-way link: ServicoCMS stores a ServicoGaleriaDeFotos in its own constructor. Changing
        /// the parameters of either constructor therefore changes how both get built.
        /// </summary>
        private readonly ServicoCMS _servicoCMS;
        private readonly ServicoLMS _servicoLMS;
        private readonly ServicoSurvey _servicoSurvey;
        private readonly ServicoArquivosCms _servicoArquivosCms;
        private readonly RepositorioGaleriaDeFotosItem _repositorioGaleriaDeFotosItem;
        /// <summary>
        /// The same image service type that ServicoArquivosCms keeps, and this class receives a
        /// ServicoArquivosCms as well.
        /// </summary>
        private readonly ServicoImagem _servicoImagem;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoTag _servicoTag;
        private readonly ServicoComunicadoPortal _servicoComunicadoPortal;
        private readonly ServicoGap _servicoGap;
        private readonly RepositorioCategoriaUnica _repositorioCategoriaUnica;
        private readonly ServicoPublicoAlvo _servicoPublicoAlvo;
        private readonly RepositorioResponsavelConteudo _repositorioResponsavelConteudo;

        /// <summary>
        /// Assigns each argument to its field in parameter order and validates none. A missing
        /// dependency shows up as a null field later, not as an error at construction.
        /// </summary>
        public ServicoGaleriaDeFotos(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioGaleriaDeFotos repositorioGaleriaDeFotos,
            IRepositorioIdioma repositorioIdioma,
            IRepositorioUsuario repositorioUsuario,
            ServicoMoedaCustoGanho servicoMoedaCustoGanho,
            ServicoCMS servicoCMS,
            ServicoLMS servicoLMS,
            ServicoSurvey servicoSurvey,
            ServicoArquivosCms servicoArquivosCms,
            RepositorioGaleriaDeFotosItem repositorioGaleriaDeFotosItem,
            ServicoImagem servicoImagem,
            IServicoIdioma servicoIdioma,
            ServicoTag servicoTag,
            ServicoComunicadoPortal servicoComunicadoPortal,
            ServicoGap servicoGap,
            RepositorioCategoriaUnica repositorioCategoriaUnica,
            ServicoPublicoAlvo servicoPublicoAlvo,
            RepositorioResponsavelConteudo repositorioResponsavelConteudo)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioGaleriaDeFotos = repositorioGaleriaDeFotos;
            _repositorioIdioma = repositorioIdioma;
            _repositorioUsuario = repositorioUsuario;
            _servicoMoedaCustoGanho = servicoMoedaCustoGanho;
            _servicoCMS = servicoCMS;
            _servicoLMS = servicoLMS;
            _servicoSurvey = servicoSurvey;
            _servicoArquivosCms = servicoArquivosCms;
            _repositorioGaleriaDeFotosItem = repositorioGaleriaDeFotosItem;
            _servicoImagem = servicoImagem;
            _servicoIdioma = servicoIdioma;
            _servicoTag = servicoTag;
            _servicoComunicadoPortal = servicoComunicadoPortal;
            _servicoGap = servicoGap;
            _repositorioCategoriaUnica = repositorioCategoriaUnica;
            _servicoPublicoAlvo = servicoPublicoAlvo;
            _repositorioResponsavelConteudo = repositorioResponsavelConteudo;
        }
    }
}
