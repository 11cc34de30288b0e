using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Interfaces
{
    /// <summary>
    /// Registers students' attendance in in-person course classes.
    /// </summary>
    public interface IServicoImportarPresencasCursoPresencial
    {
        void RegistrarPresenca(PresencaAlunoDTO presenca, int idUsuario, bool viaWebService);

        /// <summary>
        /// Puts the student on the session; with ehHistorico the session is recorded as already held
        /// (the student attended). Returns the session's date.
        /// </summary>
        System.DateTime InserirNaAgenda(int idAgenda, int idUsuario, bool ehHistorico);
    }
}
