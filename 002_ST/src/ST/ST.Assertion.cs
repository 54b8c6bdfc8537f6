/*
 * Offers a static Is(bool) check whose body is empty, so calls do nothing.
 */
namespace ST
{
    public static class Assertion
    {
        public static void Is(bool iIs)
        {
        }
    }
}
