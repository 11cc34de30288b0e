using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using CommonServiceLocator;
using OfficeOpenXml;

namespace br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao
{
    /// <summary>
    /// What the import processors share: each reads the first worksheet of the uploaded spreadsheet
    /// (header on row 1, one record per row) and writes a UTF-8 log with one line per row (the row,
    /// its key, what was done or why it was refused) and a closing count. A refused row (an
    /// exception while it is checked or written) is rolled back and does not stop the others.
    /// </summary>
    public static class PlanilhaDeImportacao
    {
        private static readonly CultureInfo Brasil = new CultureInfo("pt-BR");

        public static byte[] Processar(byte[] planilha, string titulo, int idTarefa, int colunaChave, Func<ExcelWorksheet, int, string> processarLinha)
        {
            var unidadeDeTrabalho = ServiceLocator.Current.GetInstance<IUnidadeDeTrabalho>();
            var log = new StringBuilder();
            log.AppendLine($"{titulo} - tarefa {idTarefa} - {DateTime.Now:dd/MM/yyyy HH:mm:ss}");
            int importadas = 0, recusadas = 0;
            using (var pacote = new ExcelPackage(new MemoryStream(planilha)))
            {
                var folha = pacote.Workbook.Worksheets[1];
                var ultimaLinha = folha.Dimension?.End.Row ?? 0;
                for (var linha = 2; linha <= ultimaLinha; linha++)
                {
                    if (Enumerable.Range(1, folha.Dimension.End.Column).All(coluna => string.IsNullOrWhiteSpace(folha.Cells[linha, coluna].Text)))
                        continue;

                    var chave = Texto(folha, linha, colunaChave);
                    try
                    {
                        log.AppendLine($"Linha {linha} [{chave}]: {processarLinha(folha, linha)}");
                        importadas++;
                    }
                    catch (Exception erro)
                    {
                        unidadeDeTrabalho.Rollback();
                        log.AppendLine($"Linha {linha} [{chave}]: recusada - {erro.Message}");
                        recusadas++;
                    }
                }
            }
            log.AppendLine($"Total: {importadas} importada(s), {recusadas} recusada(s)");
            return Encoding.UTF8.GetBytes(log.ToString());
        }

        public static string Texto(ExcelWorksheet folha, int linha, int coluna)
        {
            return folha.Cells[linha, coluna].Text?.Trim() ?? string.Empty;
        }

        public static string TextoObrigatorio(ExcelWorksheet folha, int linha, int coluna, string nome)
        {
            var texto = Texto(folha, linha, coluna);
            if (texto.Length == 0)
                throw new ArgumentException($"{nome}: campo obrigatório");
            return texto;
        }

        public static decimal? Numero(ExcelWorksheet folha, int linha, int coluna, string nome)
        {
            var valor = folha.Cells[linha, coluna].Value;
            if (valor == null || string.IsNullOrWhiteSpace(valor.ToString()))
                return null;
            if (valor is double || valor is decimal || valor is int)
                return Convert.ToDecimal(valor);
            decimal numero;
            if (decimal.TryParse(valor.ToString().Trim(), NumberStyles.Number, Brasil, out numero))
                return numero;
            throw new ArgumentException($"{nome}: valor inválido ({valor})");
        }

        /// <summary>
        /// A number as the log writes it (pt-BR, no trailing zeros).
        /// </summary>
        public static string Numero(decimal numero)
        {
            return numero.ToString("0.##", Brasil);
        }

        public static DateTime? Data(ExcelWorksheet folha, int linha, int coluna, string nome)
        {
            var valor = folha.Cells[linha, coluna].Value;
            if (valor == null || string.IsNullOrWhiteSpace(valor.ToString()))
                return null;
            if (valor is DateTime)
                return (DateTime)valor;
            if (valor is double)
                return DateTime.FromOADate((double)valor);
            DateTime data;
            if (DateTime.TryParse(valor.ToString().Trim(), Brasil, DateTimeStyles.None, out data))
                return data;
            throw new ArgumentException($"{nome}: valor inválido ({valor})");
        }

        /// <summary>
        /// The user whose login or registration number is in the cell.
        /// </summary>
        public static Usuario Usuario(ExcelWorksheet folha, int linha, int coluna)
        {
            var login = TextoObrigatorio(folha, linha, coluna, "Login ou matrícula");
            var usuario = ServiceLocator.Current.GetInstance<IRepositorioUsuario>().ObterTodosOndeLazy(x => x.Login == login || x.Matricula == login).FirstOrDefault();
            if (usuario == null)
                throw new ArgumentException($"Usuário não encontrado: {login}");
            return usuario;
        }

        /// <summary>
        /// A text turned into an enum name: without accents and spaces ("Em andamento" -> EmAndamento).
        /// </summary>
        public static string SemAcentosEEspacos(string texto)
        {
            var decomposto = texto.Normalize(NormalizationForm.FormD);
            return new string(decomposto.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark && !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
