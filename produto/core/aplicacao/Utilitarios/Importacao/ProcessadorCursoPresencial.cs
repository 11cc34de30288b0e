/*
 * Imports in-person courses and classes from a spreadsheet. Each row is validated here, then
 * ImportarCursoETurma creates or updates the course and class and reports which of them were
 * created. No unit-of-work commit appears in this class.
 */
using System;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// Creates or updates in-person courses (by title) and their classes (by name). Columns: Título*,
    /// Carga horária*, Turma, Data de início, Data de fim, Vagas, Local, Instrutores.
    /// </summary>
    public class ProcessadorCursoPresencial
    {
        public byte[] Processar(byte[] templateCursoPresencial, int idTarefa)
        {
            var repositorioCursoPresencial = ServiceLocator.Current.GetInstance<RepositorioCursoPresencial>();

            return PlanilhaDeImportacao.Processar(templateCursoPresencial, "Importação de cursos presenciais", idTarefa, 1, (folha, linha) =>
            {
                var titulo = PlanilhaDeImportacao.TextoObrigatorio(folha, linha, 1, "Título");
                var cargaHoraria = PlanilhaDeImportacao.Numero(folha, linha, 2, "Carga horária");
                if (cargaHoraria == null || cargaHoraria < 0)
                    throw new ArgumentException("Carga horária: campo obrigatório, maior ou igual a zero");
                var nomeDaTurma = PlanilhaDeImportacao.Texto(folha, linha, 3);
                var dataInicio = PlanilhaDeImportacao.Data(folha, linha, 4, "Data de início");
                var dataFim = PlanilhaDeImportacao.Data(folha, linha, 5, "Data de fim");
                // Checked only when both dates are given; either one alone passes.
                if (dataInicio != null && dataFim != null && dataFim < dataInicio)
                    throw new ArgumentException("Data de fim anterior à data de início");
                // An empty Vagas cell counts as 0. The later int cast drops any fraction, so 12.7
                // becomes 12.
                var vagas = PlanilhaDeImportacao.Numero(folha, linha, 6, "Vagas") ?? 0;
                var local = PlanilhaDeImportacao.Texto(folha, linha, 7);
                var instrutores = PlanilhaDeImportacao.Texto(folha, linha, 8);

                // cargaHoraria.Value cannot throw here because null was refused above. Empty Local
                // and Instrutores texts are passed as null.
                var (cursoCriado, turmaCriada) = repositorioCursoPresencial.ImportarCursoETurma(titulo, cargaHoraria.Value, nomeDaTurma, dataInicio, dataFim, (int)vagas,
                    local.Length > 0 ? local : null, instrutores.Length > 0 ? instrutores : null);
                var resultado = cursoCriado ? "curso criado" : "curso atualizado";
                // For example, a new course with a class A that already existed gives "curso
                // criado, turma A atualizada". With no class name, only the course part is
                // returned.
                if (nomeDaTurma.Length > 0)
                    resultado += $", turma {nomeDaTurma} {(turmaCriada ? "criada" : "atualizada")}";
                return resultado;
            });
        }
    }
}
