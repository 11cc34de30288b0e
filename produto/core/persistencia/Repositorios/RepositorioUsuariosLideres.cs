/*
 * Produces the leader delegation report in one Dapper query. Before querying, it rebuilds the
 * concatenated department levels through RepositorioDepartamentoNiveisConcatenados, because the
 * query joins that table three times. Each user is linked to a real leader: the user who holds the
 * parent of the user's position. Each of that leader's delegations that fall in the period and
 * modules is then joined to the temporary leader who received it, and company, cost centre, unit,
 * directorate, department, level, cargo and department path are read for all three people. Null
 * filters are turned into flags so that a missing filter means everything passes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using Dapper;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuariosLideres : IRepositorioUsuariosLideres
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioUsuariosLideres(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// One row per user of the given companies (all when none is given) and status, with the
        /// user's real leader (the user of the parent position) and, for each delegation of that
        /// leader within the period and modules, the temporary leader.
        /// </summary>
        public IEnumerable<RelatorioDelegacaoDeLideresDTO> ObterRelatorioDelegacaoDeLideres(int idIdioma, IEnumerable<int> idsEmpresas, DateTime? inicio, DateTime? fim, UsuarioStatus? usuarioStatus, IEnumerable<LiderModulo> modulosSistemas)
        {
            // This must run before the query, otherwise the DepartamentoNiveis columns could show
            // stale or missing department paths.
            new RepositorioDepartamentoNiveisConcatenados(_unidadeDeTrabalho).AtualizarDepartamentosNiveisConcatenados();

            // A null company or module list becomes empty, which the flags below treat as no
            // filter. Modules are cast to int to match the ModuloSistema column.
            var empresas = (idsEmpresas ?? new int[0]).ToList();
            var modulos = (modulosSistemas ?? new LiderModulo[0]).Select(modulo => (int)modulo).ToList();
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The chain u to p to pp to l finds the real leader, and pl, el and the joins
                // after them describe that leader. The join to ul is LEFT, so a user whose leader
                // has no matching delegation still appears once with null temporary-leader
                // columns, while a leader with three matching delegations yields three rows per
                // user. Dates are tested for overlap: with a period from 1 to 31 March, a
                // delegation from 20 February to 5 March passes, because its end is on or after
                // the start and its start is on or before the end. A null bound skips its test.
                return conexao.Query<RelatorioDelegacaoDeLideresDTO>(@"SELECT u.Id AS IdUsuario, e.IdIdioma AS IdIdiomaEmpresaUsuario, el.IdIdioma AS IdIdiomaEmpresaLiderReal,
                        u.Documento AS DocumentoUsuario, u.Matricula AS MatriculaUsuario, u.Nome AS NomeUsuario, e.Nome AS EmpresaUsuario,
                        cc.Nome AS CentroCustoUsuario, di.Nome AS DiretoriaUsuario, d.Nome AS DepartamentoUsuario, nc.Nome AS NivelUsuario,
                        c.Nome AS CargoUsuario, un.Nome AS UnidadeUsuario, dn.DepartamentoNiveis AS DepartamentoNiveisUsuario,
                        l.Documento AS DocumentoLiderReal, l.Matricula AS MatriculaLiderReal, l.Nome AS NomeLiderReal, el.Nome AS EmpresaLiderReal,
                        ccl.Nome AS CentroCustoLiderReal, dil.Nome AS DiretoriaLiderReal, dl.Nome AS DepartamentoLiderReal, ncl.Nome AS NivelLiderReal,
                        cl.Nome AS CargoLiderReal, unl.Nome AS UnidadeLiderReal, dnl.DepartamentoNiveis AS DepartamentoNiveisLiderReal,
                        t.Documento AS DocumentoLiderTemp, t.Matricula AS MatriculaLiderTemp, t.Nome AS NomeLiderTemp, et.Nome AS EmpresaLiderTemp,
                        cct.Nome AS CentroCustoLiderRealTemp, dit.Nome AS DiretoriaLiderTemp, dt.Nome AS DepartamentoLiderTemp, nct.Nome AS NivelLiderTemp,
                        ct.Nome AS CargoLiderTemp, unt.Nome AS UnidadeLiderTemp, dnt.DepartamentoNiveis AS DepartamentoNiveisLiderTemp,
                        ul.ModuloSistema, ul.InicioDelegacao, ul.FimDelegacao
                    FROM Usuario u
                    LEFT JOIN Posicao p ON p.Id = u.IdPosicao
                    LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
                    LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
                    LEFT JOIN Unidade un ON un.Id = p.IdUnidade
                    LEFT JOIN Diretoria di ON di.Id = un.IdDiretoria
                    LEFT JOIN Departamento d ON d.Id = p.IdDepartamento
                    LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo
                    LEFT JOIN Cargo c ON c.Id = p.IdCargo
                    LEFT JOIN DepartamentoNiveisConcatenados dn ON dn.IdOriginal = p.IdDepartamento AND dn.IdIdioma = @idIdioma
                    LEFT JOIN Posicao pp ON pp.Id = p.IdPosicaoPai
                    LEFT JOIN Usuario l ON l.Id = pp.IdUsuario
                    LEFT JOIN Posicao pl ON pl.Id = l.IdPosicao
                    LEFT JOIN Empresa el ON el.Id = pl.IdEmpresa
                    LEFT JOIN CentroCusto ccl ON ccl.Id = pl.IdCentroCusto
                    LEFT JOIN Unidade unl ON unl.Id = pl.IdUnidade
                    LEFT JOIN Diretoria dil ON dil.Id = unl.IdDiretoria
                    LEFT JOIN Departamento dl ON dl.Id = pl.IdDepartamento
                    LEFT JOIN NivelCargo ncl ON ncl.Id = pl.IdNivelCargo
                    LEFT JOIN Cargo cl ON cl.Id = pl.IdCargo
                    LEFT JOIN DepartamentoNiveisConcatenados dnl ON dnl.IdOriginal = pl.IdDepartamento AND dnl.IdIdioma = @idIdioma
                    LEFT JOIN UsuariosLideres ul ON ul.IdUsuarioLider = l.Id
                        AND (@inicio IS NULL OR ul.FimDelegacao >= @inicio) AND (@fim IS NULL OR ul.InicioDelegacao <= @fim)
                        AND (@semModulos = 1 OR ul.ModuloSistema IN @modulos)
                    LEFT JOIN Usuario t ON t.Id = ul.IdUsuarioLiderTemporario
                    LEFT JOIN Posicao pt ON pt.Id = t.IdPosicao
                    LEFT JOIN Empresa et ON et.Id = pt.IdEmpresa
                    LEFT JOIN CentroCusto cct ON cct.Id = pt.IdCentroCusto
                    LEFT JOIN Unidade unt ON unt.Id = pt.IdUnidade
                    LEFT JOIN Diretoria dit ON dit.Id = unt.IdDiretoria
                    LEFT JOIN Departamento dt ON dt.Id = pt.IdDepartamento
                    LEFT JOIN NivelCargo nct ON nct.Id = pt.IdNivelCargo
                    LEFT JOIN Cargo ct ON ct.Id = pt.IdCargo
                    LEFT JOIN DepartamentoNiveisConcatenados dnt ON dnt.IdOriginal = pt.IdDepartamento AND dnt.IdIdioma = @idIdioma
                    WHERE (@semEmpresas = 1 OR p.IdEmpresa IN @empresas) AND (@status IS NULL OR u.Status = @status)",
                    new { idIdioma, inicio, fim, semModulos = !modulos.Any(), modulos, semEmpresas = !empresas.Any(), empresas, status = (int?)usuarioStatus }).ToList();
            }
        }
    }
}
