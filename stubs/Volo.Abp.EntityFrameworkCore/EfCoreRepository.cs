// Stand-in for EfCoreRepository of Volo.Abp.EntityFrameworkCore (not served by the registry):
// the members that the project's repositories call, over the context of the current scope.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Volo.Abp.EntityFrameworkCore;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore;

/// <summary>
/// Each member works on the context that the provider hands out. WithDetailsAsync here returns the
/// plain queryable, whereas ABP's version applies the entity's configured default includes when
/// there are any.
/// </summary>
public class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>
    where TDbContext : IEfCoreDbContext
    where TEntity : class
{
    private readonly IDbContextProvider<TDbContext> _dbContextProvider;

    public EfCoreRepository(IDbContextProvider<TDbContext> dbContextProvider)
    {
        _dbContextProvider = dbContextProvider;
    }

    protected virtual Task<TDbContext> GetDbContextAsync()
    {
        return _dbContextProvider.GetDbContextAsync();
    }

    protected async Task<DbSet<TEntity>> GetDbSetAsync()
    {
        return (await GetDbContextAsync()).Set<TEntity>();
    }

    public virtual async Task<IQueryable<TEntity>> GetQueryableAsync()
    {
        return await GetDbSetAsync();
    }

    public virtual Task<IQueryable<TEntity>> WithDetailsAsync()
    {
        return GetQueryableAsync();
    }

    public virtual async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var dbContext = await GetDbContextAsync();
        await dbContext.Set<TEntity>().AddAsync(entity, cancellationToken);
        if (autoSave)
        {
            await dbContext.SaveChangesAsync(cancellationToken);
        }
        return entity;
    }

    public virtual async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var dbContext = await GetDbContextAsync();
        var dbSet = dbContext.Set<TEntity>();
        if (dbSet.Entry(entity).State == EntityState.Detached)
        {
            dbSet.Update(entity);
        }
        if (autoSave)
        {
            await dbContext.SaveChangesAsync(cancellationToken);
        }
        return entity;
    }

    public virtual async Task<TEntity> GetAsync(TKey id, CancellationToken cancellationToken = default)
    {
        return await (await GetDbSetAsync()).FindAsync(new object?[] { id }, cancellationToken)
               ?? throw new EntityNotFoundException(typeof(TEntity), id);
    }

    /// <summary>
    /// Returns only the token that was passed in, whereas ABP's repository falls back to the
    /// ambient cancellation token when none is given.
    /// </summary>
    protected CancellationToken GetCancellationToken(CancellationToken preferredValue = default)
    {
        return preferredValue;
    }
}
