/*
 * Links a room area to a product category, with the category optionally loaded.
 */
using System;
using Jalrinix.SparePartManagement.ProductCategories;

namespace Jalrinix.SparePartManagement.StoreRoomAreas;

public class RoomAreaProductCategory
{
    public Guid RoomAreaId { get; set; }
    public Guid ProductCategoryId { get; set; }
    public ProductCategory? ProductCategory { get; set; }
}
