/*
 * Holds a plan's scheduling fields (cron text, date window and day or hour period, all optional)
 * beside its status and type; the rooms it covers are listed through Items.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreChecks;

/// <summary>A plan of stock checks over a set of rooms.</summary>
public class StoreCheckPlan : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string Name { get; set; } = null!;
    public string? Cron { get; set; }
    public DateTime? DateBegin { get; set; }
    public DateTime? DateEnd { get; set; }
    public int? PeriodDay { get; set; }
    public int? PeriodHour { get; set; }
    /// <summary>
    /// Disabled is 0, so a new plan starts disabled unless this is set.
    /// </summary>
    public StoreCheckPlanStatus Status { get; set; }
    public StoreCheckPlanType PlanType { get; set; }
    public string? Description { get; set; }
    public ICollection<StoreCheckPlanItem> Items { get; set; } = new List<StoreCheckPlanItem>();
}
