// Stand-in for the entity base classes of Volo.Abp.Ddd.Domain (not served by the registry):
// only the members that this project's entities and its DbContext use.
using System;

namespace Volo.Abp.Domain.Entities;

public abstract class Entity<TKey>
{
    public virtual TKey Id { get; set; } = default!;
}

public abstract class AggregateRoot<TKey> : Entity<TKey>
{
}

/// <summary>Set by AbpDbContext on insert when it still holds its default value.</summary>
public interface IHasCreationTime
{
    DateTime CreationTime { get; set; }
}

public abstract class CreationAuditedEntity<TKey> : Entity<TKey>, IHasCreationTime
{
    public virtual DateTime CreationTime { get; set; }
    public virtual Guid? CreatorId { get; set; }
}

public abstract class CreationAuditedAggregateRoot<TKey> : AggregateRoot<TKey>, IHasCreationTime
{
    public virtual DateTime CreationTime { get; set; }
    public virtual Guid? CreatorId { get; set; }
}

public class EntityNotFoundException : Exception
{
    public EntityNotFoundException(Type entityType, object? id)
        : base($"{entityType.Name} {id} was not found.")
    {
    }
}
