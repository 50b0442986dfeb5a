/*
 * Attaches one file token to a form and to one of its item lines.
 */
using System;

namespace Jalrinix.SparePartManagement.StoreForms;

public class StoreFormImage
{
    public Guid FormId { get; set; }
    public string FileToken { get; set; } = null!;
    public Guid ItemId { get; set; }
}
