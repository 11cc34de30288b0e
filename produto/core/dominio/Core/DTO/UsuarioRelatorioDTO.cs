namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// A user's company, department, job title and cost centre, as the user base report reads them.
    /// </summary>
    public class UsuarioRelatorioDTO
    {
        public int IdUsuario { get; set; }
        public int IdEmpresa { get; set; }
        public string Empresa { get; set; }
        public int IdDepartamento { get; set; }
        public string Departamento { get; set; }
        public int IdCargo { get; set; }
        public string Cargo { get; set; }
        public int? IdCentroCusto { get; set; }
        public string CentroCusto { get; set; }
    }
}
