// Stand-in for Volo.Abp.Specifications (not served by the registry): a specification turns into
// the expression that WhereIf takes.
using System;
using System.Linq.Expressions;

namespace Volo.Abp.Specifications;

public abstract class Specification<T>
{
    public abstract Expression<Func<T, bool>> ToExpression();

    public static implicit operator Expression<Func<T, bool>>(Specification<T> specification)
    {
        return specification.ToExpression();
    }
}
