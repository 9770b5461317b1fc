/// <summary>
/// Every resource kind; Undefined is an alias of None and shares its value.
/// </summary>
public enum ResourceType {
    None,
    Undefined = None,
    Worker,
    RP,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6,
    Item7,
    Ad,
    Prestige
}
