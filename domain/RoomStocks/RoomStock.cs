using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.RoomStocks;

/// <summary>
/// A stock level of a room: the room total (no area, no product), an area total, a product in the
/// room, or a product in an area.
/// </summary>
public class RoomStock : AggregateRoot<Guid>
{
    public Guid RoomId { get; set; }
    public Guid? RoomAreaId { get; set; }
    public Guid? ProductId { get; set; }
    public decimal TotalQuantity { get; set; }
}
