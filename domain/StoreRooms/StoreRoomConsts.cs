/*
 * Rooms sort by name ascending: "StoreRoom.Name asc" when qualified, "Name asc" when bare.
 */
namespace Jalrinix.SparePartManagement.StoreRooms;

public static class StoreRoomConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "StoreRoom." : string.Empty) + "Name asc";
    }
}
