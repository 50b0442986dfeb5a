/*
 * A job is Waiting or Completed; Waiting is 0, so it is the default for a new job.
 */
namespace Jalrinix.SparePartManagement.StoreCheckJobs;

public enum StoreCheckJobStatus
{
    Waiting,
    Completed
}
