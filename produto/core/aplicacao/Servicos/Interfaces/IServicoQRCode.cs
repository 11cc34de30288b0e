using System.Drawing;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Interfaces
{
    /// <summary>
    /// The users' QR codes.
    /// </summary>
    public interface IServicoQRCode
    {
        Image ObtenhaQRCodeDoUsuario(IUsuario usuario);
    }
}
