using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The filters of the user base report, as the platform sends them in the task's parameters.
    /// </summary>
    public class FiltrosRelatorioBaseUsuariosDTO
    {
        public int IdUsuarioLogado { get; set; }
        public List<List<List<int>>> PublicosAlvo { get; set; }
        public UsuarioStatus? Status { get; set; }
        public int? IdEmpresa { get; set; }
        public Perfil? Perfil { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public List<int> Departamentos { get; set; }
        public List<int> Cargos { get; set; }
        public bool EmitirQrCode { get; set; }
    }
}
