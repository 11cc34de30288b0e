/*
 * Imports online courses and their classes from a spreadsheet. Each row finds a course by title or
 * creates one, sets its workload and institution, and optionally adds a named class. It then
 * commits and reports what changed.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Creates or updates online courses (by title) and their classes. Columns: Título*, Carga
    /// horária*, Instituição, Turma.
    /// </summary>
    public class ProcessadorCursoOnline
    {
        public byte[] Processar(byte[] templateCurso, int idTarefa)
        {
            var unidadeDeTrabalho = ServiceLocator.Current.GetInstance<IUnidadeDeTrabalho>();
            var repositorioCursoOnline = ServiceLocator.Current.GetInstance<RepositorioCursoOnline>();
            var repositorioTurmaOnline = ServiceLocator.Current.GetInstance<RepositorioTurmaOnline>();

            return PlanilhaDeImportacao.Processar(templateCurso, "Importação de cursos on-line", idTarefa, 1, (folha, linha) =>
            {
                var titulo = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 1, "Título");
                var cargaHoraria = PlanilhaDeImportacao.Numero(folha, linha, 2, "Carga horária");
                // Null means the cell gave no number; zero is accepted.
                if (cargaHoraria == null || cargaHoraria < 0)
                    throw new System.ArgumentException("Carga horária: campo obrigatório, maior ou igual a zero");
                var instituicao = PlanilhaDeImportacao.Texto(folha, linha, 3);
                var nomeDaTurma = PlanilhaDeImportacao.Texto(folha, linha, 4);

                var curso = repositorioCursoOnline.ObterPorTitulo(titulo);
                var resultado = curso == null ? "curso criado" : "curso atualizado";
                if (curso == null)
                    curso = new CursoOnline { Titulo = titulo, IdIdioma = 1 };
                curso.CargaHoraria = cargaHoraria;
                // An empty institution cell leaves the stored value, so the institution cannot be
                // cleared by import.
                if (instituicao.Length > 0)
                    curso.Instituicao = instituicao;
                // Saved before the class is created because the class takes curso.Id.
                repositorioCursoOnline.Salvar(curso);

                // A class is added only when it is named and not yet present in that course. An
                // existing class is left untouched and not reported.
                if (nomeDaTurma.Length > 0 && repositorioTurmaOnline.ObterPorCursoENome(curso.Id, nomeDaTurma) == null)
                {
                    repositorioTurmaOnline.Salvar(new TurmaOnline { IdCursoOnline = curso.Id, Nome = nomeDaTurma });
                    resultado += ", turma " + nomeDaTurma + " criada";
                }
                unidadeDeTrabalho.Salvar();
                // For example, an existing course and a new class T1 give "curso atualizado, turma
                // T1 criada".
                return resultado;
            });
        }
    }
}
