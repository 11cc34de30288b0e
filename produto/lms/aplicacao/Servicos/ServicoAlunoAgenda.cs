/*
 * Forwards each call unchanged to RepositorioAlunoAgenda and adds no checks of its own.
 * EstaNaAgenda tells whether a user is already in a session, Inserir adds a user with an optional
 * status and a history flag, and RegistrarPresenca records the given status as attendance.
 */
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

        public bool EstaNaAgenda(int idAgenda, int idUsuario)
        {
            return _repositorioAlunoAgenda.EstaNaAgenda(idAgenda, idUsuario);
        }

        public void Inserir(int idAgenda, int idUsuario, int? statusNaAgenda, bool ehHistorico)
        {
            _repositorioAlunoAgenda.Inserir(idAgenda, idUsuario, statusNaAgenda, ehHistorico);
        }

        public void RegistrarPresenca(int idAgenda, int idUsuario, int statusNaAgenda)
        {
            _repositorioAlunoAgenda.RegistrarPresenca(idAgenda, idUsuario, statusNaAgenda);
        }
    }
}
