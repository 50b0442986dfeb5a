/*
 * Models one line of a stock movement form: a product and quantity, with optional SKU, room and
 * shelf placement, return tracking, and asset codes kept as one string.
 */
using System;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreForms;

public class StoreFormItem : Entity<Guid>
{
    public Guid FormId { get; set; }
    public Guid ProductId { get; set; }
    public Product? Product { get; set; }
    public decimal Num { get; set; }

    /// <summary>For an Adjust form: the quantity before the adjustment.</summary>
    public decimal? NumBefore { get; set; }
    /// <summary>
    /// Nullable, so a line with no returns recorded can be told apart from one with zero returned.
    /// </summary>
    public decimal? ReturnedCount { get; set; }
    public bool IsReturned { get; set; }
    public string? Remark { get; set; }
    public Guid? RoomId { get; set; }
    public StoreRoom? Room { get; set; }
    public Guid? ProductSkuId { get; set; }
    public ProductSku? ProductSku { get; set; }
    public Guid? ShelfId { get; set; }
    public StoreRoomArea? RoomArea { get; set; }
    public string? AssetCodes { get; set; }
}
