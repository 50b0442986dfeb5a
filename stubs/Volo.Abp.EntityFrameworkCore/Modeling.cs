// Stand-in for Volo.Abp.EntityFrameworkCore.Modeling (not served by the registry). The entities
// here carry no ABP extra properties, concurrency stamps or soft-delete flags, so EF Core's own
// conventions (key Id, column per property) already do what this call is for.
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Volo.Abp.EntityFrameworkCore.Modeling;

public static class AbpEntityTypeBuilderExtensions
{
    public static void ConfigureByConvention(this EntityTypeBuilder b)
    {
    }
}
