/*
 * Keeps a RepositorioMediaUsuarioCurso and a ServicoUsuario, both given to the constructor, in
 * readonly fields; nothing else is declared.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoMediaGeral
    {
        private readonly RepositorioMediaUsuarioCurso _repositorioMediaUsuarioCurso;
        private readonly ServicoUsuario _servicoUsuario;

        /// <summary>
        /// Both arguments are stored without any check.
        /// </summary>
        public ServicoMediaGeral(RepositorioMediaUsuarioCurso repositorioMediaUsuarioCurso, ServicoUsuario servicoUsuario)
        {
            _repositorioMediaUsuarioCurso = repositorioMediaUsuarioCurso;
            _servicoUsuario = servicoUsuario;
        }
    }
}
