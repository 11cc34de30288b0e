using System;
using NHibernate;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// The process-wide source of NHibernate sessions. The program that hosts the product builds
    /// the ISessionFactory (its own configuration) and hands it on through Fabrica.
    /// </summary>
    public class SessionFactory
    {
        public static SessionFactory Instancia { get; } = new SessionFactory();

        public static Func<ISessionFactory> Fabrica { get; set; }

        public ISession ObterSessao()
        {
            return Fabrica().OpenSession();
        }

        public IStatelessSession ObterSessaoSemEstado()
        {
            return Fabrica().OpenStatelessSession();
        }
    }
}
