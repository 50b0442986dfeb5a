/*
 * Suppliers sort by name: "Supplier.SupplierName asc" when qualified, "SupplierName asc" when
 * bare.
 */
namespace Jalrinix.SparePartManagement.Suppliers;

public static class SupplierConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "Supplier." : string.Empty) + "SupplierName asc";
    }
}
