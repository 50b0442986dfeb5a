/*
 * Selects the unit for Product.Warranty, Month or Year.
 */
namespace Jalrinix.SparePartManagement.Products;

public enum WarrantyTypes
{
    Month,
    Year
}
