// Stand-in for the maker's tree module (Jalrinix.Abp.Trees.EntityFrameworkCore, not served by any
// registry): the module, the per-entity CodeLength option and the default tree repositories.
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore.DependencyInjection;
using Volo.Abp.Modularity;

namespace Jalrinix.Abp.Trees.EntityFrameworkCore;

public class AbpTreesEntityFrameworkCoreModule : AbpModule
{
}

public class TreeEntityOptions
{
    public int CodeLength { get; set; } = 5;
}

public static class AbpTreesDbContextRegistrationExtensions
{
    public static AbpDbContextRegistrationOptionsBuilder TreeEntity<TEntity>(this AbpDbContextRegistrationOptionsBuilder builder, Action<TreeEntityOptions> configure)
    {
        builder.Services.Configure(typeof(TEntity).FullName, configure);
        return builder;
    }

    /// <summary>Registers EfCoreTreeRepository for every tree entity that the context exposes as a DbSet.</summary>
    public static AbpDbContextRegistrationOptionsBuilder AddDefaultTreeRepositories(this AbpDbContextRegistrationOptionsBuilder builder)
    {
        var treeEntityTypes = builder.DbContextType.GetProperties()
            .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
            .Select(p => p.PropertyType.GenericTypeArguments[0])
            .Where(t => t.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ITreeEntity<>)));
        foreach (var entityType in treeEntityTypes)
        {
            builder.AddRepository(
                typeof(EfCoreTreeRepository<,>).MakeGenericType(builder.DbContextType, entityType),
                typeof(IRepository<,>).MakeGenericType(entityType, typeof(Guid)));
        }
        return builder;
    }
}
