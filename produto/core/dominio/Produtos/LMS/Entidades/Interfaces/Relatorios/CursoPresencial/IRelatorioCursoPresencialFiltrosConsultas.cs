using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// The data of the per-course in-person report: enrolments, lessons, classes, assessments and
    /// certificates, with the client's logo and header.
    /// </summary>
    public interface IRelatorioCursoPresencialFiltrosConsultas
    {
        IEnumerable<IRelatorioCursoPresencialInscrito> Inscritos { get; }
        IEnumerable<IRelatorioCursoPresencialAula> Aulas { get; }
        IEnumerable<IRelatorioCursoPresencialTurma> Turmas { get; }
        IEnumerable<IRelatorioCursoPresencialAvaliacao> Avaliacoes { get; }
        IEnumerable<IRelatorioCursoPresencialCertificado> Certificados { get; }
        DateTime? DataRealiazacaoAte { get; }
        byte[] ObterLogoCliente();
        string ObterCabecalhoRelatorio();
        IEnumerable<IRelatorioCursoPresencialInscrito> InscritosPorStatus(IEnumerable<IRelatorioCursoPresencialInscrito> inscritos);
    }
}
