/*
 * Renders a user's login as a QR code image through the QRCoder library. The class also holds the
 * QR settings service, user and QR code repositories, a unit of work and Criptografia, all
 * injected.
 */
using System.Drawing;
using System.IO;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra.Criptografia;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using QRCoder;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoQRCode : IServicoQRCode
    {
        private readonly ServicoConfiguracoesQRCode _servicoConfiguracoesQRCode;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioQRCode _repositorioQRCode;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly Criptografia _criptografia;

        public ServicoQRCode(
            ServicoConfiguracoesQRCode servicoConfiguracoesQRCode,
            IRepositorioUsuario repositorioUsuario,
            RepositorioQRCode repositorioQRCode,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            Criptografia criptografia)
        {
            _servicoConfiguracoesQRCode = servicoConfiguracoesQRCode;
            _repositorioUsuario = repositorioUsuario;
            _repositorioQRCode = repositorioQRCode;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _criptografia = criptografia;
        }

        /// <summary>
        /// The QR code of the user's login, as a 96 dpi image.
        /// </summary>
        public Image ObtenhaQRCodeDoUsuario(IUsuario usuario)
        {
            using (var gerador = new QRCodeGenerator())
            using (var dados = gerador.CreateQrCode(usuario.Login, QRCodeGenerator.ECCLevel.Q))
            {
                // Each QR module is drawn 10 pixels square; the MemoryStream is left open because
                // a Bitmap built from a stream needs that stream for its whole life.
                var imagem = new Bitmap(new MemoryStream(new PngByteQRCode(dados).GetGraphic(10)));
                // Only the DPI metadata changes, not the pixel size; the caller owns the returned
                // image and should dispose it.
                imagem.SetResolution(96, 96);
                return imagem;
            }
        }
    }
}
