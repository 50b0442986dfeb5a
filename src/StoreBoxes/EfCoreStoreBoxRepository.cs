/*
 * Entity Framework Core repository for StoreBox entities that gets its context through the
 * injected provider. It adds a lookup by code and overrides WithDetailsAsync, so queries built
 * from it load each box's Suggests collection through the StoreBox IncludeDetails extension.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.Abp.Trees.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.StoreBoxes;

public class EfCoreStoreBoxRepository : EfCoreRepository<ISparePartManagementDbContext, StoreBox, Guid>, IStoreBoxRepository
{
    public EfCoreStoreBoxRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    public async Task<StoreBox> FindByCodeAsync(string code)
    {
        // Returns null when no box has the code. With no ordering, which box comes back when
        // several share a code is not fixed.
        return await (await GetQueryableAsync()).FirstOrDefaultAsync(x => x.Code == code);
    }

    public override async Task<IQueryable<StoreBox>> WithDetailsAsync()
    {
        return (await GetQueryableAsync()).IncludeDetails();
    }
}
