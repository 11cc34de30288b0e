// Stand-in for the NHibernate.Caches.SysCache package, which is not served: an in-memory
// second-level cache provider whose entries expire after the "expiration" property (seconds).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using NHibernate.Cache;

namespace NHibernate.Caches.SysCache
{
    public class SysCacheProvider : ICacheProvider
    {
        public ICache BuildCache(string regionName, IDictionary<string, string> properties)
        {
            var segundos = 300;
            if (properties != null && properties.TryGetValue("expiration", out var valor))
                segundos = int.Parse(valor);
            return new SysCache(regionName, TimeSpan.FromSeconds(segundos));
        }

        public long NextTimestamp() => Timestamper.Next();

        public void Start(IDictionary<string, string> properties) { }

        public void Stop() { }
    }

    public class SysCache : CacheBase
    {
        /// <summary>
        /// Entries leave only when a Get finds them expired, or through Remove or Clear. Unlike the
        /// ASP.NET cache that the real provider uses, nothing evicts them in the background or
        /// under memory pressure.
        /// </summary>
        private readonly ConcurrentDictionary<object, Tuple<object, DateTime>> _itens = new ConcurrentDictionary<object, Tuple<object, DateTime>>();
        private readonly TimeSpan _expiracao;

        public SysCache(string regionName, TimeSpan expiracao)
        {
            RegionName = regionName;
            _expiracao = expiracao;
        }

        public override string RegionName { get; }

        public override int Timeout => Timestamper.OneMs * 60000;

        public override object Get(object key)
        {
            if (!_itens.TryGetValue(key, out var item))
                return null;
            if (item.Item2 > DateTime.UtcNow)
                return item.Item1;
            _itens.TryRemove(key, out _);
            return null;
        }

        public override void Put(object key, object value) => _itens[key] = System.Tuple.Create(value, DateTime.UtcNow + _expiracao);

        public override void Remove(object key) => _itens.TryRemove(key, out _);

        public override void Clear() => _itens.Clear();

        public override void Destroy() => Clear();

        public override object Lock(object key) => null;

        public override void Unlock(object key, object lockValue) { }

        public override long NextTimestamp() => Timestamper.Next();
    }
}
