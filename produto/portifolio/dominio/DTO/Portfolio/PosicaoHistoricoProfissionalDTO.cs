namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    /// <summary>
    /// A position the user held; the current one has no end.
    /// </summary>
    public class PosicaoHistoricoProfissionalDTO
    {
        public bool EhAtual { get; set; }
        public string Cargo { get; set; }
        public string PeriodoInicio { get; set; }
        public string PeriodoFim { get; set; }
        public string Empresa { get; set; }
        public string NivelCargo { get; set; }
        public string Departamento { get; set; }
        public string Gestor { get; set; }
        public string NivelSalarial { get; set; }
    }
}
