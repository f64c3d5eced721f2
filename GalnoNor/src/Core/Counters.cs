namespace GalnoNor.Core
{
    public class Counters
    {
        public int RecourseCount { get; set; }

        public int SimpleMessageCount { get; set; }
    }
}
