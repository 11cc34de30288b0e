using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Interfaces
{
    /// <summary>
    /// Registers students' attendance in in-person course classes.
    /// </summary>
    public interface IServicoImportarPresencasCursoPresencial
    {
        void RegistrarPresenca(PresencaAlunoDTO presenca, int idUsuario, bool viaWebService);
    }
}
