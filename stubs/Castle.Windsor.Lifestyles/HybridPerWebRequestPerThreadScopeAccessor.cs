// Stand-in for the Castle.Windsor.Lifestyles package, which is not served. A Windows service has no
// web requests, so the hybrid scope is the per-thread scope: one instance per thread.
using Castle.MicroKernel.Lifestyle.Scoped;

namespace Castle.MicroKernel.Lifestyle
{
    public class HybridPerWebRequestPerThreadScopeAccessor : ThreadScopeAccessor
    {
    }
}
