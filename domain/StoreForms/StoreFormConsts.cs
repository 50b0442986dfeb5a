/*
 * Forms sort newest first: "StoreForm.CreationTime desc" when qualified, "CreationTime desc" when
 * bare.
 */
namespace Jalrinix.SparePartManagement.StoreForms;

public static class StoreFormConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "StoreForm." : string.Empty) + "CreationTime desc";
    }
}
