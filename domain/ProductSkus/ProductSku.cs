/*
 * Holds quantity Num of one product, with a ProductionDate that may be null, in a required room
 * through RoomId; ShelfId is nullable, so a lot can sit in a room with no shelf.
 */
using System;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.ProductSkus;

/// <summary>A lot of a product in a room, on a shelf or none.</summary>
public class ProductSku : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public Guid ProductId { get; set; }
    public Product? Product { get; set; }
    public DateTime? ProductionDate { get; set; }
    public Guid RoomId { get; set; }
    public StoreRoom? Room { get; set; }
    public Guid? ShelfId { get; set; }
    public StoreRoomArea? RoomArea { get; set; }
    public decimal Num { get; set; }
}
