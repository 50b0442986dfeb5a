/*
 * Holds a store room's name, code, position, maxLimit text, enabled flag and owning unit, and owns
 * its administrator list; IsEnabled defaults to false, so a new room starts disabled.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreRooms;

public class StoreRoom : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string Name { get; set; } = null!;
    public string Code { get; set; } = null!;
    public string? Position { get; set; }
    public string? MaxLimit { get; set; }
    public bool IsEnabled { get; set; }
    public Guid? OrganizationUnitId { get; set; }
    public string? Description { get; set; }
    public ICollection<StoreRoomAdministrator> Administrators { get; set; } = new List<StoreRoomAdministrator>();
}
