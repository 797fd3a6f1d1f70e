/*
 * Pairs a hardware revision with a model display name for lookup.
 */
namespace EJfman
{
    public class ECR_Info
    {
        public ECR_Hardware Hardware { get; set; }
        public string Model { get; set; }
    }
}
