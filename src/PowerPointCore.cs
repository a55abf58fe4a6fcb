/*
 * Declares a class that holds no state and whose constructor does nothing.
 */
namespace ZenraNor
{
    public class PowerPointCore
    {
        public PowerPointCore()
        {
        }
    }
}
