/*
 * Sorting by Code ascending puts parents before their children: 00001, 0000100001, 00002.
 */
namespace Jalrinix.SparePartManagement.StoreRoomAreas;

public static class StoreRoomAreaConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "StoreRoomArea." : string.Empty) + "Code asc";
    }
}
