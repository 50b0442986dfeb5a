/*
 * Entity Framework Core repository for StoreFormProductSnapshoot records keyed by Guid; it adds no
 * members, so every query and write comes from the generic base repository.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.StoreForms;
using System;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.StoreForms
{
    public class EfCoreStoreFormProductSnapshootRespository : EfCoreRepository<ISparePartManagementDbContext, StoreFormProductSnapshoot, Guid>, IStoreFormProductSnapshootRespository
    {
        /// <summary>
        /// The provider hands the base class the context to use for each unit of work.
        /// </summary>
        public EfCoreStoreFormProductSnapshootRespository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }
    }
}
