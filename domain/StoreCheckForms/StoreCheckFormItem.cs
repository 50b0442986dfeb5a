/*
 * Models one counted lot of a check form, tied to a product, SKU, room and shelf, with the booked
 * quantity, the found quantity and the time it was counted.
 */
using System;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreCheckForms;

/// <summary>A counted lot: BeforeNum as booked, NewNum as found.</summary>
public class StoreCheckFormItem : Entity<Guid>
{
    public Guid FormId { get; set; }
    /// <summary>
    /// Optional link to a parent lot, so lots can nest.
    /// </summary>
    public Guid? ParentId { get; set; }
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public Guid? ProductSkuId { get; set; }
    public ProductSku? ProductSku { get; set; }
    public Guid? RoomId { get; set; }
    public StoreRoom? Room { get; set; }
    public Guid? ShelfId { get; set; }
    public StoreRoomArea? RoomArea { get; set; }
    /// <summary>
    /// Both quantities are decimal, so fractional amounts are allowed.
    /// </summary>
    public decimal BeforeNum { get; set; }
    public decimal NewNum { get; set; }
    public DateTime? CheckTime { get; set; }
}
