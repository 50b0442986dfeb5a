/*
 * Looks up a store box by its code; the result type is not nullable.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreBoxes;

public interface IStoreBoxRepository : IRepository<StoreBox, Guid>
{
    Task<StoreBox> FindByCodeAsync(string code);
}
