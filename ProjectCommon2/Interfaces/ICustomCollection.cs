namespace ProjectCommon2.Interfaces
{
    /// <summary>
    /// Marks a collection of ICustomEntity objects.
    /// </summary>
    /// <typeparam name="EntityType">An ICustomEntity object.</typeparam>
    public interface ICustomCollection<EntityType>
        where EntityType : ICustomEntity
    {
    }
}
