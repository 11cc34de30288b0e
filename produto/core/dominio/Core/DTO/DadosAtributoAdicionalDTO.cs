/*
 * Carries one user's additional attributes as named properties, one per known attribute.
 */
namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The known additional attributes of one user, each as text.
    /// </summary>
    public class DadosAtributoAdicionalDTO
    {
        public string CanalLogin { get; set; }
        public string CentroLucro { get; set; }
        public string Clio { get; set; }
        public string CodigoCliente { get; set; }
        /// <summary>
        /// DataInicioRelacionamento is text like every other property here, so no date format is
        /// enforced by this type.
        /// </summary>
        public string DataInicioRelacionamento { get; set; }
        public string Estabelecimento { get; set; }
        public string Filial { get; set; }
        public string LoginMaster { get; set; }
        public string Marca { get; set; }
        public string NomeAgente { get; set; }
        public string NomeCentroLucro { get; set; }
        public string NomeFilial { get; set; }
        public string Nucleo { get; set; }
        public string Regiao { get; set; }
    }
}
