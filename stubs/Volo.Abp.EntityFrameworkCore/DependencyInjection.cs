// Stand-in for the registration side of Volo.Abp.EntityFrameworkCore (not served by the registry):
// AddAbpDbContext registers the context, its options from the named connection string and the
// host's provider, and the repositories that the module adds.
using System;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Data;

namespace Volo.Abp.EntityFrameworkCore.DependencyInjection;

/// <summary>
/// Registers the DbContext and repositories with the container. TEntity plays no part in
/// AddRepository&lt;TEntity, TRepository&gt; here: the repository is registered only under its own
/// type and its interfaces. ABP's AddRepository instead records TRepository as the custom
/// repository for TEntity's default repository interfaces.
/// </summary>
public class AbpDbContextRegistrationOptionsBuilder
{
    public AbpDbContextRegistrationOptionsBuilder(IServiceCollection services, Type dbContextType)
    {
        Services = services;
        DbContextType = dbContextType;
    }

    public IServiceCollection Services { get; }

    public Type DbContextType { get; }

    /// <summary>Registers the repository for itself and for every interface it implements.</summary>
    public AbpDbContextRegistrationOptionsBuilder AddRepository<TEntity, TRepository>() where TRepository : class
    {
        AddRepository(typeof(TRepository));
        return this;
    }

    public void AddRepository(Type repositoryType, params Type[] serviceTypes)
    {
        Services.AddTransient(repositoryType, sp => sp.InjectProperties(ActivatorUtilities.CreateInstance(sp, repositoryType)));
        foreach (var serviceType in serviceTypes.Length > 0 ? serviceTypes : repositoryType.GetInterfaces())
        {
            Services.AddTransient(serviceType, sp => sp.GetRequiredService(repositoryType));
        }
    }
}

public static class AbpEfCoreServiceCollectionExtensions
{
    public static IServiceCollection AddAbpDbContext<TDbContext>(
        this IServiceCollection services,
        Action<AbpDbContextRegistrationOptionsBuilder>? optionsBuilder = null)
        where TDbContext : DbContext, IEfCoreDbContext
    {
        services.AddScoped(sp =>
        {
            var configuration = sp.GetRequiredService<IConfiguration>();
            var name = typeof(TDbContext).GetCustomAttribute<ConnectionStringNameAttribute>()?.Name ?? "Default";
            var connectionString = configuration.GetConnectionString(name) ?? configuration.GetConnectionString("Default");
            var builder = new DbContextOptionsBuilder<TDbContext>();
            sp.GetRequiredService<IOptions<AbpDbContextOptions>>().Value.Configurer?
                .Invoke(new AbpDbContextConfigurationContext(connectionString, builder));
            return builder.Options;
        });
        services.AddScoped(sp => sp.InjectProperties(ActivatorUtilities.CreateInstance<TDbContext>(sp)));
        foreach (var contextInterface in typeof(TDbContext).GetInterfaces().Where(i => typeof(IEfCoreDbContext).IsAssignableFrom(i)))
        {
            services.AddScoped(contextInterface, sp => sp.GetRequiredService<TDbContext>());
        }

        optionsBuilder?.Invoke(new AbpDbContextRegistrationOptionsBuilder(services, typeof(TDbContext)));
        return services;
    }

    /// <summary>Fills the public settable properties of a service type that are still empty, as ABP's container does.</summary>
    internal static T InjectProperties<T>(this IServiceProvider serviceProvider, T instance) where T : notnull
    {
        foreach (var property in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                     .Where(p => p.PropertyType.IsInterface && p.SetMethod?.IsPublic == true && p.GetValue(instance) == null))
        {
            var service = serviceProvider.GetService(property.PropertyType);
            if (service != null)
            {
                property.SetValue(instance, service);
            }
        }
        return instance;
    }
}
