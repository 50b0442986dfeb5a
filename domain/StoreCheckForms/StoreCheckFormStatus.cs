/*
 * A form is Checking or Completed; Checking is 0, so a new form starts there.
 */
namespace Jalrinix.SparePartManagement.StoreCheckForms;

public enum StoreCheckFormStatus
{
    Checking,
    Completed
}
