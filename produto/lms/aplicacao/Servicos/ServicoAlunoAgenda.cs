using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoAlunoAgenda
    {
        private readonly RepositorioAlunoAgenda _repositorioAlunoAgenda;

        public ServicoAlunoAgenda(RepositorioAlunoAgenda repositorioAlunoAgenda)
        {
            _repositorioAlunoAgenda = repositorioAlunoAgenda;
        }
    }
}
