/*
 * Repository for form product snapshots; it adds nothing to the generic ABP repository.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreForms;

public interface IStoreFormProductSnapshootRespository : IRepository<StoreFormProductSnapshoot, Guid>
{
}
