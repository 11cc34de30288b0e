using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoPresencial : IRepositorioCursoPresencial
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioCurso _repositorioCurso;

        public RepositorioCursoPresencial(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioCurso repositorioCurso)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCurso = repositorioCurso;
        }

        public IList<ParticipacaoTurmaPresencialDTO> ObterParticipacoes(int ano)
        {
            const string sql = @"SELECT t.Id AS IdTurma, c.Titulo AS Curso, t.Nome AS Turma, t.DataInicio, t.DataFim, t.CargaHoraria,
       m.IdUsuario, u.Nome AS NomeUsuario, u.Matricula, m.Presente
FROM TurmaPresencial t
JOIN CursoPresencial c ON c.Id = t.IdCursoPresencial
LEFT JOIN MatriculaCursoPresencial m ON m.IdTurmaPresencial = t.Id
LEFT JOIN Usuario u ON u.Id = m.IdUsuario
WHERE @ano = 0 OR DATEPART(year, t.DataInicio) = @ano
ORDER BY c.Titulo, t.DataInicio, t.Id, u.Nome";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<ParticipacaoTurmaPresencialDTO>(sql, new { ano }).ToList();
            }
        }
    }
}
