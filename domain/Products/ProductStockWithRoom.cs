/*
 * Carries a product's total quantity in one room, and in one area of it when RoomAreaId is set,
 * with optional navigations to product, room and area.
 */
using System;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;

namespace Jalrinix.SparePartManagement.Products;

public class ProductStockWithRoom
{
    public Guid ProductId { get; set; }
    public Product? Product { get; set; }
    public Guid RoomId { get; set; }
    public StoreRoom? Room { get; set; }
    public Guid? RoomAreaId { get; set; }
    public StoreRoomArea? RoomArea { get; set; }
    public decimal TotalQuantity { get; set; }
}
