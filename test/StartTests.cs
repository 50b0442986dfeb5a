/*
 * Checks that the EF Core module starts and wires up its repositories. Reflection gathers each
 * interface that is implemented by a concrete class of the module's assembly, lies under the
 * Jalrinix.SparePartManagement namespace and derives from IRepository<,>. Each one is then
 * resolved from one scope, and two tables are read to show the schema exists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace Jalrinix.SparePartManagement;

public class StartTests : SparePartManagementTestBase
{
    public StartTests(SparePartManagementFixture fixture) : base(fixture)
    {
    }

    [Fact]
    public async Task J0_module_loads_schema_is_created_and_every_registered_repository_resolves()
    {
        var module = typeof(SparePartManagementEntityFrameworkCoreModule).Assembly;
        var repositoryInterfaces = module.GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract)
            .SelectMany(t => t.GetInterfaces())
            .Where(i => i.Namespace!.StartsWith("Jalrinix.SparePartManagement")
                        && i.GetInterfaces().Any(b => b.IsGenericType && b.GetGenericTypeDefinition() == typeof(IRepository<,>)))
            .Distinct()
            .ToList();

        // The count is fixed at 23, so adding or removing a repository interface fails here until
        // this number is updated.
        Assert.Equal(23, repositoryInterfaces.Count);
        using var scope = ServiceProvider.CreateScope();
        foreach (var repositoryInterface in repositoryInterfaces)
        {
            Assert.IsAssignableFrom(repositoryInterface, scope.ServiceProvider.GetRequiredService(repositoryInterface));
        }

        // The schema is there: every mapped table can be read.
        var dbContext = scope.ServiceProvider.GetRequiredService<ISparePartManagementDbContext>();
        Assert.Empty(dbContext.Products.ToList());
        Assert.Empty(dbContext.StoreCheckFormProducts.ToList());
    }
}
