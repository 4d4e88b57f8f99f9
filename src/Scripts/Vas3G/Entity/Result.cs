/*
 * Status fields copied from every Java reply. Error is set only by ResponseAdapter when reading a
 * reply throws.
 */
namespace Scripts.Vas3G.Entity
{
    public class Result
    {
        public bool Success { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
        public string Error { get; set; }
    }

}
