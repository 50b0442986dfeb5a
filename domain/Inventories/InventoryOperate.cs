/*
 * Names the two directions a stock movement takes, In or Out.
 */
namespace Jalrinix.SparePartManagement.Inventories;

public enum InventoryOperate
{
    In,
    Out
}
