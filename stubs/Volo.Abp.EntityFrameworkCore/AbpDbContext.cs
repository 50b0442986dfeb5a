// Stand-in for the DbContext side of Volo.Abp.EntityFrameworkCore (not served by the registry):
// the context contract, the base context that stamps creation times, the context provider, the
// module and the host's hook to pick the database provider.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Modularity;
using Volo.Abp.Timing;

namespace Volo.Abp.EntityFrameworkCore;

public interface IEfCoreDbContext
{
    DbSet<TEntity> Set<TEntity>() where TEntity : class;

    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}

public abstract class AbpDbContext<TDbContext> : DbContext, IEfCoreDbContext
    where TDbContext : DbContext
{
    /// <summary>Filled by the container when the context is resolved.</summary>
    public IClock Clock { get; set; } = default!;

    protected AbpDbContext(DbContextOptions<TDbContext> options)
        : base(options)
    {
    }

    public override int SaveChanges(bool acceptAllChangesOnSuccess)
    {
        SetCreationTimes();
        return base.SaveChanges(acceptAllChangesOnSuccess);
    }

    public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
    {
        SetCreationTimes();
        return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
    }

    private void SetCreationTimes()
    {
        foreach (var entry in ChangeTracker.Entries<IHasCreationTime>()
                     .Where(e => e.State == EntityState.Added && e.Entity.CreationTime == default))
        {
            entry.Entity.CreationTime = Clock.Now;
        }
    }
}

public interface IDbContextProvider<TDbContext> where TDbContext : IEfCoreDbContext
{
    Task<TDbContext> GetDbContextAsync();
}

/// <summary>Hands out the context of the current service scope.</summary>
public class DbContextProvider<TDbContext> : IDbContextProvider<TDbContext> where TDbContext : IEfCoreDbContext
{
    private readonly IServiceProvider _serviceProvider;

    public DbContextProvider(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public Task<TDbContext> GetDbContextAsync()
    {
        return Task.FromResult(_serviceProvider.GetRequiredService<TDbContext>());
    }
}

public class AbpDbContextConfigurationContext
{
    public AbpDbContextConfigurationContext(string? connectionString, DbContextOptionsBuilder dbContextOptions)
    {
        ConnectionString = connectionString;
        DbContextOptions = dbContextOptions;
    }

    public string? ConnectionString { get; }

    public DbContextOptionsBuilder DbContextOptions { get; }
}

/// <summary>The host picks the database provider here, e.g. c.DbContextOptions.UseNpgsql(c.ConnectionString).</summary>
public class AbpDbContextOptions
{
    internal Action<AbpDbContextConfigurationContext>? Configurer { get; private set; }

    public void Configure(Action<AbpDbContextConfigurationContext> action)
    {
        Configurer = action;
    }
}

public class AbpEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddTransient(typeof(IDbContextProvider<>), typeof(DbContextProvider<>));
    }
}
