/*
 * Lets code ask an owner whether it may close now, as the update check does before installing.
 */
namespace PriceChecker.Designer.Refs.Infrastructure
{
    public interface IClosable
    {
        bool CanClose();
    }
}
