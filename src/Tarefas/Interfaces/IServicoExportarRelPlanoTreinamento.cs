/*
 * Declares an export from a ParametrosRelPlanoTreinametos value object and idIdioma, returning the
 * result as bytes.
 */
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelPlanoTreinamento;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IServicoExportarRelPlanoTreinamento
    {
        byte[] Exportar(ParametrosRelPlanoTreinametos filtros, int idIdioma);
    }
}
