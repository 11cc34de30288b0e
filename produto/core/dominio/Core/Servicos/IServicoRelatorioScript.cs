/*
 * Loads a script-based report by id and exports the result of a command as bytes.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    public interface IServicoRelatorioScript
    {
        IRelatorioScript ObterRelatorio(int id);
        byte[] ExportarScriptParaByte(string comando);
    }
}
