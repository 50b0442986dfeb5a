// Stand-in for the maker's tree module (Jalrinix.Abp.Trees, not served by any registry): the tree
// entity contract and the repository that gives an inserted node its Level and its path Code, one
// CodeLength segment a level (a root 001, its second child 001002).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.Abp.Trees.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.Abp.Trees;

public interface ITreeEntity<TEntity> where TEntity : ITreeEntity<TEntity>
{
    Guid? ParentId { get; set; }
    TEntity? Parent { get; set; }
    ICollection<TEntity> Children { get; set; }
    string Code { get; set; }
    int Level { get; set; }
}

public class EfCoreTreeRepository<TDbContext, TEntity> : EfCoreRepository<TDbContext, TEntity, Guid>
    where TDbContext : IEfCoreDbContext
    where TEntity : Entity<Guid>, ITreeEntity<TEntity>
{
    /// <summary>Filled by the container; holds the CodeLength configured for each tree entity.</summary>
    public IOptionsMonitor<TreeEntityOptions> TreeOptions { get; set; } = default!;

    public EfCoreTreeRepository(IDbContextProvider<TDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    public override async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var codeLength = TreeOptions.Get(typeof(TEntity).FullName).CodeLength;
        var dbSet = await GetDbSetAsync();
        var parentCode = entity.ParentId.HasValue ? (await GetAsync(entity.ParentId.Value, cancellationToken)).Code : string.Empty;
        var siblingCodes = await dbSet.Where(x => x.ParentId == entity.ParentId).Select(x => x.Code).ToListAsync(cancellationToken);
        siblingCodes.AddRange(dbSet.Local.Where(x => x.ParentId == entity.ParentId).Select(x => x.Code));
        var last = siblingCodes.Where(c => c != null && c.Length == parentCode.Length + codeLength)
            .Select(c => int.Parse(c.Substring(parentCode.Length))).DefaultIfEmpty(0).Max();
        entity.Code = parentCode + (last + 1).ToString().PadLeft(codeLength, '0');
        entity.Level = entity.Code.Length / codeLength;
        return await base.InsertAsync(entity, autoSave, cancellationToken);
    }
}
