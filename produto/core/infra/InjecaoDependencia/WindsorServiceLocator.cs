/*
 * Adapts a Castle Windsor container to the Common Service Locator API. The base class calls
 * DoGetInstance for single lookups and DoGetAllInstances for lists, and both go straight to the
 * container passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Windsor;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.infra.InjecaoDependencia
{
    /// <summary>
    /// The service locator over the Windsor container.
    /// </summary>
    public class WindsorServiceLocator : ServiceLocatorImplBase
    {
        private readonly IWindsorContainer _container;

        public WindsorServiceLocator(IWindsorContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            // A null key resolves by type alone; any other key resolves the component registered
            // under that name as the given type.
            return key == null ? _container.Resolve(serviceType) : _container.Resolve(key, serviceType);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.ResolveAll(serviceType).Cast<object>();
        }
    }
}
