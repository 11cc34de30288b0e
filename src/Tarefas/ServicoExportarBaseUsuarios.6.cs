using br.ixvanor.produto.core.aplicacao.Core.ServicosAplicacao.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarBaseUsuarios : IExportarBaseUsuario
    {
        #region Fields

        #endregion Fields
    }
}
