/*
 * Declares product queries: lookups by id, product code or QR code; filtered, sorted, paged lists
 * each paired with a count over the same filters; variants returning
 * ProductWithNavigationProperties or ProductWithForms for a begin to end period; child, category
 * and room lists; and stock per room, room area or category. Each paged method defaults to skip 0
 * and int.MaxValue, so an unpaged call asks for every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.Products;

public interface IProductRepository : IRepository<Product, Guid>
{
    /// <summary>
    /// Unlike the code and QR lookups, its result type is not nullable.
    /// </summary>
    Task<Product> FindByIdAndNoTracking(Guid id, CancellationToken cancellationToken = default);

    Task<Product?> FindByCodeAsync(string productCode, CancellationToken cancellationToken = default);

    Task<Product?> FindByQrCodeAsync(string qrCode, CancellationToken cancellationToken = default);

    /// <summary>
    /// Filters default to null except ignoreEmptyStock, a bool defaulting to false; maxResultCount
    /// precedes skipCount when passed by position.
    /// </summary>
    Task<List<Product>> GetListAsync(string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null, decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null, bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null, Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, bool ignoreEmptyStock = false, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes GetListAsync's filters in the same order, without sorting or paging, so one filter set
    /// gives both a page and its total.
    /// </summary>
    Task<long> GetCountAsync(string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null, decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null, bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null, Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, bool ignoreEmptyStock = false, CancellationToken cancellationToken = default);

    Task<ProductStockWithRoom> FindProductStockInRoomAsync(Guid productId, Guid roomId);

    /// <summary>
    /// roomIds is nullable; FindProductStockInRoomAsync gives a single non-nullable row for one
    /// room instead.
    /// </summary>
    Task<List<ProductStockWithRoom>> GetProductStockInRoomsAsync(Guid productId, IEnumerable<Guid>? roomIds);

    Task<ProductWithNavigationProperties> GetWithNavigationPropertiesAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// Adds roomId and roomAreaId after ignoreEmptyStock, so positional callers must shift sorting
    /// and paging by two.
    /// </summary>
    Task<List<ProductWithNavigationProperties>> GetListWithNavigationPropertiesAsync(string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null, decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null, bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null, Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, bool ignoreEmptyStock = false, Guid? roomId = null, Guid? roomAreaId = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<long> GetCountWithNavigationPropertiesAsync(string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null, decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null, bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null, Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, bool ignoreEmptyStock = false, Guid? roomId = null, Guid? roomAreaId = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// begin and end come first with no defaults, so they must always be passed, even as null; no
    /// ignoreEmptyStock filter exists here.
    /// </summary>
    Task<long> GetCountWithFormsAsync(DateTime? begin, DateTime? end, Guid? roomId = null, Guid? roomAreaId = null, string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null, decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null, bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null, Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// skipCount precedes maxResultCount, the reverse of GetListAsync, and withDetails defaults to
    /// true; ProductWithForms.IsCountFieldSorting tells whether sorting names InStoreCount,
    /// OutStoreCount or TotalCount.
    /// </summary>
    Task<List<ProductWithForms>> GetListWithFormsAsync(DateTime? begin, DateTime? end, Guid? roomId = null, Guid? roomAreaId = null, string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null, decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null, bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null, Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, bool withDetails = true, string? sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue, CancellationToken cancellationToken = default);

    /// <summary>
    /// Overload with every parameter required and no paging or cancellation token; it returns an
    /// IQueryable, so the caller adds paging before running it.
    /// </summary>
    Task<IQueryable<ProductWithForms>> GetListWithFormsAsync(DateTime? begin, DateTime? end, Guid? roomId, Guid? roomAreaId, string filterText, string name, string? specification, decimal? singleLimitMin, decimal? singleLimitMax, int? warrantyMin, int? warrantyMax, WarrantyTypes? warrantyType, bool? isMustReturned, bool? isSupportScanning, string productCode, Guid? supplierId, Guid? productCategoryId, Guid? productFactoryId, List<Guid> ids, string? sorting);

    /// <summary>
    /// A query apart from the stored Product.ChildCount, which only IncreaseChildCount changes.
    /// </summary>
    Task<int> GetChildCountAsync(Guid id);

    Task<List<Product>> GetChildrenAsync(Guid id);

    Task<ProductStockWithRoom> GetProductStockInRoomAreaAsync(Guid productId, Guid roomAreaId);

    Task<List<ProductStockWithRoom>> GetChildrenStockInRoomAreaAsync(Guid parentProductId, Guid roomAreaId);

    Task<List<Product>> GetListByCategoryAsync(Guid categoryId, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<int> GetCountByCategoryAsync(Guid categoryId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Only this room query takes a sorting; GetCountInRoomAsync gives the matching total.
    /// </summary>
    Task<List<Product>> GetListInRoomAsync(Guid roomId, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<int> GetCountInRoomAsync(Guid roomId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns rows for a category in one room, where FindProductStockInRoomAsync returns one row
    /// for a single product.
    /// </summary>
    Task<List<ProductStockWithRoom>> FindProductCategoryStockInRoomAsync(Guid productCategoryId, Guid roomId);
}
