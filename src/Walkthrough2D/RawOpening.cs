namespace Walkthrough2D
{
    /// <summary>
    /// An opening as the sketch's measurements see it.
    /// </summary>
    public class RawOpening
    {
        public Opening opening;

        public RawOpening(Opening opening)
        {
            this.opening = opening;
        }
    }
}
