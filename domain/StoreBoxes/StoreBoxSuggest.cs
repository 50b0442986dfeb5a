using System;

namespace Jalrinix.SparePartManagement.StoreBoxes;

/// <summary>A product suggested for a box.</summary>
public class StoreBoxSuggest
{
    public Guid StoreBoxId { get; set; }
    public Guid ProductId { get; set; }
}
