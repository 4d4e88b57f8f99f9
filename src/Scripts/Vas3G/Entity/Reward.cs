/*
 * One reward entry read from a Java list element: code, text and integer points.
 */
namespace Scripts.Vas3G.Entity
{
    public class Reward
    {
        public string Code { get; set; }
        public string Text { get; set; }
        public int Point { get; set; }
        public string Error { get; set; }
    }
}
