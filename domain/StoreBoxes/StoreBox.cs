/*
 * A storage box with optional code, length, width, height and description, holding StoreBoxSuggest
 * entries in a list that starts empty.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreBoxes;

public class StoreBox : AggregateRoot<Guid>
{
    public string? Code { get; set; }
    public decimal? Length { get; set; }
    public decimal? Width { get; set; }
    public decimal? Height { get; set; }
    public string? Description { get; set; }
    public ICollection<StoreBoxSuggest> Suggests { get; set; } = new List<StoreBoxSuggest>();
}
