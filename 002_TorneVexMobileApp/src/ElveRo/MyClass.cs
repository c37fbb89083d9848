/*
 * An empty class whose only member is a constructor that does nothing.
 */
namespace ElveRo
{
    public class MyClass
    {
        public MyClass()
        {

        }
    }
}
