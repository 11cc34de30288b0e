/*
 * One course in the export, with hours and status already turned into display strings and a
 * nullable completion date.
 */
using System;

namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    public class CursoExportacaoDTO
    {
        public string Titulo { get; set; }
        public string Tipo { get; set; }
        public string CargaHoraria { get; set; }
        public string Status { get; set; }
        public DateTime? DataConclusao { get; set; }
    }
}
