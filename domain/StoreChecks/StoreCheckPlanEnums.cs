/*
 * Defines plan type and plan status; Once and Disabled are 0, so they are the defaults.
 */
namespace Jalrinix.SparePartManagement.StoreChecks;

public enum StoreCheckPlanType
{
    Once,
    Periodic
}

public enum StoreCheckPlanStatus
{
    Disabled,
    Enabled
}
