/*
 * Implements the tree contract: ParentId and Parent point up, Children point down, and Code with
 * Level place a node. With CodeLength 5, the tree repository's insert gives a root 00001 at level
 * 1 and its second child 0000100002 at level 2.
 */
using System;
using System.Collections.Generic;
using Jalrinix.Abp.Trees;
using Jalrinix.SparePartManagement.StoreRooms;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreRoomAreas;

/// <summary>A shelf or area of a store room; areas nest as a tree.</summary>
public class StoreRoomArea : AggregateRoot<Guid>, ITreeEntity<StoreRoomArea>
{
    public Guid RoomId { get; set; }
    public StoreRoom? Room { get; set; }
    public string AreaName { get; set; } = null!;
    public string? Spell { get; set; }
    public ICollection<RoomAreaProductCategory> ProductCategories { get; set; } = new List<RoomAreaProductCategory>();
    public Guid? ParentId { get; set; }
    public StoreRoomArea? Parent { get; set; }
    public ICollection<StoreRoomArea> Children { get; set; } = new List<StoreRoomArea>();
    public string Code { get; set; } = null!;
    public int Level { get; set; }
}
