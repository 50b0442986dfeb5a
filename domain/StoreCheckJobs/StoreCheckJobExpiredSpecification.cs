/*
 * Expresses job expiry as an expression tree that queries can use.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.SparePartManagement.StoreCheckJobs;

/// <summary>A job whose DateEnd is before the given moment.</summary>
public class StoreCheckJobExpiredSpecification : Specification<StoreCheckJob>
{
    private readonly DateTime _now;

    public StoreCheckJobExpiredSpecification(DateTime now)
    {
        _now = now;
    }

    public override Expression<Func<StoreCheckJob, bool>> ToExpression()
    {
        var now = _now;
        // For now 10:00, a job ending at 09:59 matches, but one ending at 10:00 does not, since
        // the test is strict.
        return x => x.DateEnd < now;
    }
}
