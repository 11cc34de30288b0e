// Stand-in for the Topshelf Windows service host, which is not available here. It offers only the
// members the program calls and runs the service in the console: WhenStarted, then it waits for
// Ctrl+C or the end of standard input, then WhenStopped.
using System;
using System.Threading;
using Topshelf.ServiceConfigurators;

namespace Topshelf
{
    public static class HostFactory
    {
        /// <summary>
        /// Run reads no command line and returns nothing here, whereas Topshelf's Run handles
        /// install and uninstall arguments and returns an exit code.
        /// </summary>
        public static void Run(Action<HostConfigurator> configurar)
        {
            var configurador = new HostConfigurator();
            configurar(configurador);
            configurador.Executar();
        }
    }

    public class HostConfigurator
    {
        private Action _iniciar = () => { };
        private Action _parar = () => { };

        public string NomeDoServico { get; private set; }

        /// <summary>
        /// This method, RunAsLocalSystem, SetDisplayName, SetDescription and RestartService do
        /// nothing in this stub, whereas Topshelf applies them when installing the Windows service.
        /// </summary>
        public void StartAutomatically() { }

        public void RunAsLocalSystem() { }

        public void SetServiceName(string nome) => NomeDoServico = nome;

        public void SetDisplayName(string nome) { }

        public void SetDescription(string descricao) { }

        public void EnableServiceRecovery(Action<ServiceRecoveryConfigurator> configurar) => configurar(new ServiceRecoveryConfigurator());

        public void Service<T>(Action<ServiceConfigurator<T>> configurar) where T : class
        {
            var servico = new ServiceConfigurator<T>();
            configurar(servico);
            _iniciar = servico.Iniciar;
            _parar = servico.Parar;
        }

        internal void Executar()
        {
            var fim = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; fim.Set(); };
            _iniciar();
            Console.WriteLine($"Serviço {NomeDoServico} em execução. Ctrl+C ou fim da entrada para parar.");
            new Thread(() => { while (Console.In.ReadLine() != null) { } fim.Set(); }) { IsBackground = true }.Start();
            fim.WaitOne();
            _parar();
        }
    }

    public class ServiceRecoveryConfigurator
    {
        public ServiceRecoveryConfigurator RestartService(int atrasoEmMinutos) => this;
    }
}

namespace Topshelf.ServiceConfigurators
{
    public class ServiceConfigurator<T> where T : class
    {
        private Func<T> _construir;
        private Action<T> _aoIniciar = s => { };
        private Action<T> _aoParar = s => { };
        private T _servico;

        public void ConstructUsing(Func<T> construir) => _construir = construir;

        public void WhenStarted(Action<T> aoIniciar) => _aoIniciar = aoIniciar;

        public void WhenStopped(Action<T> aoParar) => _aoParar = aoParar;

        internal void Iniciar()
        {
            _servico = _construir();
            _aoIniciar(_servico);
        }

        internal void Parar() => _aoParar(_servico);
    }
}
