/*
 * Holds the "Spm" table prefix and null schema, both settable at startup, and the constant
 * connection string name.
 */
namespace Jalrinix.SparePartManagement;

public static class SparePartManagementDbProperties
{
    public static string DbTablePrefix { get; set; } = "Spm";

    public static string? DbSchema { get; set; } = null;

    public const string ConnectionStringName = "SparePartManagement";
}
