/*
 * Records a user who took part in a check form, optionally tied to the lot they counted and the
 * time they counted it.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreCheckForms;

public class StoreCheckFormUser : Entity<Guid>
{
    public Guid FormId { get; set; }
    public Guid? UserId { get; set; }
    public string? UserName { get; set; }
    public Guid? FormItemId { get; set; }
    public DateTime? CheckTime { get; set; }
}
