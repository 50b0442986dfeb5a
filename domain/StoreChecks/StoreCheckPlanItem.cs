/*
 * Joins a plan to one room it covers, with the Room optionally loaded.
 */
using System;
using Jalrinix.SparePartManagement.StoreRooms;

namespace Jalrinix.SparePartManagement.StoreChecks;

public class StoreCheckPlanItem
{
    public Guid PlanId { get; set; }
    public Guid RoomId { get; set; }
    public StoreRoom? Room { get; set; }
}
