// Stand-in for IRepository of Volo.Abp.Ddd.Domain (not served by the registry): the members that
// callers of the repository interfaces use.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Volo.Abp.Domain.Repositories;

public interface IRepository<TEntity, TKey> where TEntity : class
{
    Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);

    Task<IQueryable<TEntity>> WithDetailsAsync();
}
