using System;

namespace br.ixvanor.produto.core.infra.Log
{
    /// <summary>
    /// Writes log lines to the console, tagged with the time, the level and the class that logs.
    /// </summary>
    public class LogAdapter : ILogger
    {
        private readonly string _origem;

        public LogAdapter(Type tipo)
        {
            _origem = tipo.Name;
        }

        public void Info(string mensagem)
        {
            Escrever("INFO", mensagem);
        }

        public void Error(Exception excecao)
        {
            Escrever("ERRO", excecao.ToString());
        }

        private void Escrever(string nivel, string mensagem)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} {2}: {3}", DateTime.Now, nivel, _origem, mensagem);
        }
    }
}
