using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Xunit;

namespace Jalrinix.SparePartManagement;

/// <summary>The host as the application layer joins it: the module on PostgreSQL.</summary>
[DependsOn(typeof(SparePartManagementEntityFrameworkCoreModule))]
public class SparePartManagementTestModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpDbContextOptions>(options => options.Configure(c => c.DbContextOptions.UseNpgsql(c.ConnectionString)));
    }
}

/// <summary>Starts the ABP application once and builds the schema on the configured database.</summary>
public sealed class SparePartManagementFixture : IAsyncLifetime
{
    public IAbpApplicationWithInternalServiceProvider Application { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        Application = await AbpApplicationFactory.CreateAsync<SparePartManagementTestModule>();
        await Application.InitializeAsync();
        using var scope = Application.ServiceProvider.CreateScope();
        var dbContext = scope.ServiceProvider.GetRequiredService<SparePartManagementDbContext>();
        await dbContext.Database.EnsureDeletedAsync();
        await dbContext.Database.EnsureCreatedAsync();
    }

    public async Task DisposeAsync()
    {
        await Application.ShutdownAsync();
        Application.Dispose();
    }
}

[CollectionDefinition("db")]
public class DatabaseCollection : ICollectionFixture<SparePartManagementFixture>
{
}

/// <summary>
/// Each test starts on empty tables. Data goes in through the repositories, each call in its own
/// service scope, so that reads never see entities tracked by the insert.
/// </summary>
[Collection("db")]
public abstract class SparePartManagementTestBase : IAsyncLifetime
{
    private readonly SparePartManagementFixture _fixture;

    protected SparePartManagementTestBase(SparePartManagementFixture fixture)
    {
        _fixture = fixture;
    }

    protected IServiceProvider ServiceProvider => _fixture.Application.ServiceProvider;

    /// <summary>Resolves a service from a new scope, as a request of the host would.</summary>
    protected T Get<T>() where T : notnull
    {
        return ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<T>();
    }

    protected async Task<T> Insert<T>(T entity) where T : class
    {
        return await Get<IRepository<T, Guid>>().InsertAsync(entity, autoSave: true);
    }

    public async Task InitializeAsync()
    {
        using var scope = ServiceProvider.CreateScope();
        var dbContext = scope.ServiceProvider.GetRequiredService<SparePartManagementDbContext>();
        var tables = dbContext.Model.GetEntityTypes().Select(e => $"\"{e.GetTableName()}\"").Distinct();
        // Table names from the model, not values: nothing here comes from outside.
#pragma warning disable EF1002
        await dbContext.Database.ExecuteSqlRawAsync($"TRUNCATE TABLE {string.Join(", ", tables)} CASCADE");
#pragma warning restore EF1002
    }

    public Task DisposeAsync() => Task.CompletedTask;
}
