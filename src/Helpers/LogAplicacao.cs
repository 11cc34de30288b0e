/*
 * Appends each message as one line to a log file in a Logs folder under the current directory. The
 * file is named by the current minute and the given Id. Any failure is printed to the console
 * instead of thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace br.ixvanor.produto.geradorderelatorios.Helpers
{
    public class LogAplicacao
    {

        public static void ArmazenarLog(string mensagem, int Id)
        {
            try
            {
                // Every run of whitespace, newlines included, becomes one space, so each message
                // takes a single line in the log.
                mensagem = Regex.Replace(mensagem, @"\s+", " ").Replace(Environment.NewLine, String.Empty);
                // Invariant culture keeps the stamp's digits the same whatever the machine's
                // locale is.
                var dt = DateTime.Now.ToString("yyyy_MM_dd_HH_mm", CultureInfo.InvariantCulture);
                var nomeArquivo = dt + '-' + Id;

                var caminho = Environment.CurrentDirectory + "\\Logs\\";
                if (!Directory.Exists(caminho))
                {
                    Directory.CreateDirectory(caminho);
                }

                // The writer appends, so the messages for the same minute and id form a trail.
                using (var escritor = new StreamWriter(Path.Combine(caminho, nomeArquivo + ".log"), true))
                {
                    escritor.WriteLine(mensagem);
                }

            }
            catch (Exception e)
            {
                // Errors never reach the caller: a null message or an unwritable folder only
                // prints the exception message.
                Console.WriteLine("{0}", e.Message);
            }
        }
    }


}
