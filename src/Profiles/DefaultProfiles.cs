namespace PriceChecker.Designer.Profiles
{
    /// <summary>
    /// Marks the namespace of the embedded standard profiles beside it.
    /// </summary>
    public class DefaultProfiles
    {
    }
}
