// Stand-in for the maker's workflow-engine module (Jalrinix.AbpFlowable, not served by any
// registry). This layer only depends on it; it calls nothing of it, so the module is empty.
using Volo.Abp.Modularity;

namespace Jalrinix.AbpFlowable.EntityFrameworkCore;

public class AbpFlowableEntityFrameworkCoreModule : AbpModule
{
}
