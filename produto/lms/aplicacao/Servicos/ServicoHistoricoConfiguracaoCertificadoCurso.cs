/*
 * Keeps a unit of work and a RepositorioHistoricoConfiguracaoCertificadoCurso, both given to the
 * constructor, in readonly fields.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoHistoricoConfiguracaoCertificadoCurso
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioHistoricoConfiguracaoCertificadoCurso _repositorioHistoricoConfiguracaoCertificadoCurso;

        /// <summary>
        /// Stores both arguments as given, without null checks.
        /// </summary>
        public ServicoHistoricoConfiguracaoCertificadoCurso(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioHistoricoConfiguracaoCertificadoCurso repositorioHistoricoConfiguracaoCertificadoCurso)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioHistoricoConfiguracaoCertificadoCurso = repositorioHistoricoConfiguracaoCertificadoCurso;
        }
    }
}
