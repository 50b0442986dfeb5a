/*
 * One line of a request form, tied to it by RequestFormId: quantity Num, optional Price,
 * CompletedNum and Remark, an optional product or SKU, RoomId, and ToRoomId with ToShelfId, each
 * id having a navigation.
 */
using System;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.RequestFormItems;

public class RequestFormItem : Entity<Guid>
{
    public Guid RequestFormId { get; set; }
    public Guid? ProductSkuId { get; set; }
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public decimal Num { get; set; }
    public decimal? Price { get; set; }
    public decimal? CompletedNum { get; set; }
    public string? Remark { get; set; }
    public Guid? RoomId { get; set; }
    public StoreRoom? Room { get; set; }
    public Guid? ToRoomId { get; set; }
    public StoreRoom? ToRoom { get; set; }
    public Guid? ToShelfId { get; set; }
    public StoreRoomArea? ToRoomArea { get; set; }
}
