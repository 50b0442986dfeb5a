/*
 * Pairs a form with its snapshot rows; the list starts empty.
 */
using System.Collections.Generic;

namespace Jalrinix.SparePartManagement.StoreForms;

public class StoreFormWithProductSnapshoot
{
    public StoreForm Form { get; set; } = null!;
    public List<StoreFormProductSnapshoot> Snapshoots { get; set; } = new();
}
