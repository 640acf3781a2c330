/// <summary>
/// Owner of an item: one of four players, or neutral.
/// </summary>
public enum ownedBy{
    p1,p2,p3,p4,neutral
} 
