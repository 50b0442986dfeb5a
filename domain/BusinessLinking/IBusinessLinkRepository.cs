/*
 * Declares lookups of links by an entity id and business id pair: one FindAsync match, an int
 * count, or a sorted page. GetListAsync's defaults of skip 0 and int.MaxValue ask for every row
 * from the first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.BusinessLinking;

public interface IBusinessLinkRepository : IRepository<BusinessLink, Guid>
{
    Task<BusinessLink> FindAsync(string entityId, string businessId, CancellationToken cancellationToken = default);

    Task<int> GetCountAsync(string entityId, string businessId, CancellationToken cancellationToken = default);

    Task<List<BusinessLink>> GetListAsync(string entityId, string businessId, string? sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue, CancellationToken cancellationToken = default);
}
