using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline
{
    /// <summary>
    /// The online course report: the file bytes, or the paths of the zip files when it was split
    /// into blocks, and the file extension.
    /// </summary>
    public class RelatorioCursoOnlineDTO
    {
        public byte[] Dados { get; set; }
        public List<string> DadosEmBlocos { get; set; }
        public string Extensao { get; set; }
    }
}
