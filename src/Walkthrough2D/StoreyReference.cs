namespace Walkthrough2D
{
    /// <summary>
    /// A storey as a 2D view refers to it.
    /// </summary>
    public class StoreyReference
    {
        public Storey storey;

        public StoreyReference(Storey storey)
        {
            this.storey = storey;
        }
    }
}
