/*
 * Stand-in for Java's java.util.ArrayList, as the VAS plugin's result lists are read: size and get.
 */
using System.Collections;

namespace java.util
{
    public class ArrayList
    {
        private readonly IList items;

        public ArrayList(IList items)
        {
            this.items = items;
        }

        public int size()
        {
            return items.Count;
        }

        public object get(int index)
        {
            return items[index];
        }
    }
}
