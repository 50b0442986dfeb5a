// Stand-in for Volo.Abp.Timing (not served by the registry): the clock that repositories and the
// DbContext read. Times carry no kind, as the domain's DateTimes do.
using System;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Timing;

public interface IClock
{
    DateTime Now { get; }
}

public class Clock : IClock, ISingletonDependency
{
    public DateTime Now => DateTime.Now;
}
