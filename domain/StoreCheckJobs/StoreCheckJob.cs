/*
 * Holds a job's plan and room links, its DateBegin to DateEnd window and its status. DateEnd is
 * the field the expired specification tests, and unlike the plan's dates both are non-nullable.
 */
using System;
using Jalrinix.SparePartManagement.StoreChecks;
using Jalrinix.SparePartManagement.StoreRooms;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreCheckJobs;

/// <summary>One run of a check plan in one room.</summary>
public class StoreCheckJob : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public Guid? PlanId { get; set; }
    public StoreCheckPlan? Plan { get; set; }
    public Guid? RoomId { get; set; }
    public StoreRoom? Room { get; set; }
    public DateTime DateBegin { get; set; }
    public DateTime DateEnd { get; set; }
    public StoreCheckJobStatus Status { get; set; }
}
