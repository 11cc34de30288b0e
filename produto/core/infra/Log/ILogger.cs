/*
 * Contract for logging informational messages and exceptions.
 */
using System;

namespace br.ixvanor.produto.core.infra.Log
{
    public interface ILogger
    {
        void Info(string mensagem);
        void Error(Exception excecao);
    }
}
