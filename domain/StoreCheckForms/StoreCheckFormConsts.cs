/*
 * Gives the default form order, newest first: "StoreCheckForm.CreationTime desc" when qualified,
 * else "CreationTime desc".
 */
namespace Jalrinix.SparePartManagement.StoreCheckForms;

public static class StoreCheckFormConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "StoreCheckForm." : string.Empty) + "CreationTime desc";
    }
}
