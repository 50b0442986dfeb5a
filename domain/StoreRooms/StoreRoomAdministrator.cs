/*
 * Assigns one user to a room, with a flag marking the default administrator.
 */
using System;

namespace Jalrinix.SparePartManagement.StoreRooms;

public class StoreRoomAdministrator
{
    public Guid RoomId { get; set; }
    public Guid UserId { get; set; }
    public string? AdminName { get; set; }
    public bool IsDefaultAdmin { get; set; }
}
