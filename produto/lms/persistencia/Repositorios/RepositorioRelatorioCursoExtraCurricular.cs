/*
 * Builds the extracurricular course report with one SQL query run through Dapper on a read-only
 * connection. Each row is mapped to RelatorioCursoExtraCurricular and returned as the report
 * interface. Every course must have its user, through an inner join. The registering user, the
 * position and the organisation data are left-joined, so any of them can be null. Of the filter,
 * only the language id is used, and it only picks the department-level text.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoExtraCurricular;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoExtraCurricular;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioCursoExtraCurricular : IRepositorioRelatorioCursoExtraCurricular
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IServicoUsuarioHierarquiaLMS _servicoUsuarioHierarquiaLMS;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioDepartamentoNiveisConcatenados _repositorioDepartamentoNiveisConcatenados;

        public RepositorioRelatorioCursoExtraCurricular(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IServicoUsuarioHierarquiaLMS servicoUsuarioHierarquiaLMS,
            IRepositorioIdioma repositorioIdioma,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioDepartamentoNiveisConcatenados repositorioDepartamentoNiveisConcatenados)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoUsuarioHierarquiaLMS = servicoUsuarioHierarquiaLMS;
            _repositorioIdioma = repositorioIdioma;
            _repositorioUsuario = repositorioUsuario;
            _repositorioDepartamentoNiveisConcatenados = repositorioDepartamentoNiveisConcatenados;
        }

        /// <summary>
        /// Every extracurricular course with its user's data, the department levels in the filter's
        /// language (else in the default one); ordered by user and completion date.
        /// </summary>
        public IEnumerable<IRelatorioCursoExtraCurricular> ObterRelatorio(FiltroRelatorioCursoExtraDTO filtros)
        {
            // The user who registered the course comes from a second join on Usuario. The
            // concatenated department levels are looked up twice: once in the filter's language
            // and once in the language with the lowest id. ISNULL prefers the first. With IdIdioma
            // 0 or an unknown id, the first join never matches, so every user falls back to the
            // lowest-id language. Rows are sorted by user name, then completion date, then course
            // id, which keeps equal dates in a stable order.
            const string sql = @"SELECT x.IdUsuario, x.Tipo, x.Titulo, x.Fornecedor, x.Categoria AS categoria, x.Segmentacao, x.CargaHoraria,
       x.Instrutor, c.Nome AS CadastradoPor, x.DataCadastro, x.TipoCursoExtracurricular, x.SiglaMoeda AS SiglaMoedaOficial,
       x.Custo AS CustoCursoExtra, x.Nivel, x.DataInicio, x.RealizadoEm, x.DataReteste, x.Nota, u.TipoDocumento, u.Documento,
       u.Nome AS NomeCompleto, u.NomeCivil, u.Perfil AS PerfilUsuario, u.Matricula, e.Nome AS Empresa, cc.Nome AS CentroCusto,
       ISNULL(d.DepartamentoNiveis, dp.DepartamentoNiveis) AS DepartamentoNiveisConcatenados, cg.Nome AS Cargo, nc.Nome AS NiveDeCargo, un.Nome AS Unidade,
       pa.Nome AS Pais, x.Status, x.Estrelas, x.Comentario
FROM CursoExtracurricular x
JOIN Usuario u ON u.Id = x.IdUsuario
LEFT JOIN Usuario c ON c.Id = x.IdUsuarioCadastro
LEFT JOIN Posicao p ON p.Id = u.IdPosicao
LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
LEFT JOIN DepartamentoNiveisConcatenados d ON d.IdOriginal = p.IdDepartamento AND d.IdIdioma = @IdIdioma
LEFT JOIN DepartamentoNiveisConcatenados dp ON dp.IdOriginal = p.IdDepartamento AND dp.IdIdioma = (SELECT MIN(Id) FROM Idioma)
LEFT JOIN Cargo cg ON cg.Id = p.IdCargo
LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo
LEFT JOIN Unidade un ON un.Id = p.IdUnidade
LEFT JOIN Pais pa ON pa.Id = u.IdPais
ORDER BY u.Nome, x.RealizadoEm, x.Id";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Only IdIdioma is passed, bound by name to @IdIdioma. The rows are copied into a
                // list typed by the interface before the connection closes.
                return conexao.Query<RelatorioCursoExtraCurricular>(sql, new { filtros.IdIdioma }).ToList<IRelatorioCursoExtraCurricular>();
            }
        }
    }
}
